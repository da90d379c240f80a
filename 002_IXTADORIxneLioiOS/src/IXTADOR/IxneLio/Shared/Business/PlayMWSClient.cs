using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.Common;
using IXTADOR.IxneLio.Shared.Net;
using UIKit;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// The game web-service client: the server the build talks to, pictures, portal links and the log queue.
	/// </summary>
	public class PlayMWSClient
	{
		const int LogsKept = 100;
		static readonly HttpClient http = new HttpClient ();

		public static PlayMWSClient Instance { get; } = new PlayMWSClient ();

		public static PlayMWSClient ParseInstance () => Instance;

		public ulong Target => AddressBook.GETLIVE;

		public ulong AppInsights () => AddressBook.GETTEST;

		public IDictionary<string, CancellationTokenSource> GetPictureSmallTasks { get; } = new ConcurrentDictionary<string, CancellationTokenSource> ();

		public IDictionary<string, KeyValuePair<string, UIImage>> Pictures { get; } = new ConcurrentDictionary<string, KeyValuePair<string, UIImage>> ();

		public ConcurrentQueue<string> LOGSQUEUE { get; } = new ConcurrentQueue<string> ();

		/// <summary>
		/// The picture's bytes from the game server, or null when it cannot be had or the download is cancelled.
		/// </summary>
		public async Task<object> GetPictureSmallAsync (string media, CancellationToken token)
		{
			try {
				return await http.GetByteArrayAsync (new Uri (ServerClient.Address, media), token);
			} catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException) {
				return null;
			}
		}

		/// <summary>
		/// Keeps the newest messages of the log queue.
		/// </summary>
		public void ordenateLogs ()
		{
			while (LOGSQUEUE.Count > LogsKept)
				LOGSQUEUE.TryDequeue (out _);
		}

		public void OpenUrl (string url) => UIApplication.SharedApplication.OpenUrl (new NSUrl (url));
	}

	public static class LoggingHelperService
	{
		public static void LogUserSimpleMode (int mode)
		{
			Xamarin.Insights.Track ("UserSimpleMode", new Dictionary<string, string> { { "mode", mode.ToString () } });
		}
	}
}
