/*
 * Holds download state shared across the Utils partial class: one WebClient, a thread-safe queue
 * of pending names and two flags. It adds helpers for the default picture, for removing a picture
 * and for running work on the main thread.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static partial class Utils
	{
		static readonly WebClient mWebClient = new WebClient ();
		static readonly ConcurrentQueue<string> downloadQueue = new ConcurrentQueue<string> ();
		static string mediaForCancel;
		static bool isCurrentlyDownloading;

		static UIImage DefaultImage => UIImage.FromBundle ("nobody.gif");

		static nuint uTarget => (nuint)PlayMWSClient.Instance.Target;

		static ulong NUIntToULong (nuint value) => value;

		/// <summary>
		/// Forgets the picture: its copy in Documents and in the picture cache.
		/// </summary>
		static void DeletePicture (string media)
		{
			// Removes the file from the first Documents path; File.Delete does nothing if the file
			// is missing.
			File.Delete (Path.Combine (NSSearchPath.GetDirectories (NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User)[0], media));
			PlayMWSClient.Instance.Pictures.Remove (media);
		}

		static Task InvokeOnMainThread (Action action)
		{
			// The task completes only after the action has run on the main thread, so awaiting it
			// orders later work after that action.
			var done = new TaskCompletionSource<bool> ();
			UIApplication.SharedApplication.BeginInvokeOnMainThread (() => {
				action ();
				done.SetResult (true);
			});
			return done.Task;
		}
	}
}
