using System;
using System.Threading.Tasks;
using UIKit;

namespace IXTADOR.Common
{
	public static class TaskExtensions
	{
		/// <summary>
		/// The task, with whatever it throws caught and dropped.
		/// </summary>
		public static async Task SwallowException (this Task task)
		{
			try {
				await task;
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Runs work with the finished task on the main thread.
		/// </summary>
		public static Task WorkAndContinueOnMainThread<T> (this Task<T> task, Action<Task<T>> work)
		{
			return task.ContinueWith (t => UIApplication.SharedApplication.BeginInvokeOnMainThread (() => work (t)));
		}
	}

	public static class DateTimeExtensions
	{
		public static string GetMasterLogTime (this DateTime time) => time.ToString ("HH:mm:ss.fff ");
	}

	/// <summary>
	/// The servers a build of the app talks to.
	/// </summary>
	public static class AddressBook
	{
		public const ulong GETLIVE = 1;
		public const ulong GETTEST = 2;
	}

	public static class AnalyticsHelper
	{
		public static void LogButtonPressed (string button, string context)
		{
			Xamarin.Insights.Track ("ButtonPressed", new System.Collections.Generic.Dictionary<string, string> { { "button", button }, { "context", context } });
		}
	}
}
