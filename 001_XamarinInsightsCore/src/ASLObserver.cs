using System;
using System.Runtime.InteropServices;
using System.Text;
using Xamarin.InsightsCore.Json;

#if __MONOTOUCH__
using UIKit;
#endif

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// Provides access to ASL (Apple System Logger).
	/// </summary>
	internal static class ASLObserver
	{
		private enum Kind
		{
			Message = 0,
			Query = 1
		}

		[DllImport("/usr/lib/libSystem.dylib")]
		static extern IntPtr asl_key(IntPtr msg, int i);

		[DllImport("/usr/lib/libSystem.dylib")]
		static extern IntPtr asl_new(Kind type);

		[DllImport("/usr/lib/libSystem.dylib")]
		static extern IntPtr asl_search(IntPtr client, IntPtr obj);

		[DllImport("/usr/lib/libSystem.dylib")]
		static extern IntPtr asl_get(IntPtr client, string key);

		[DllImport("/usr/lib/libSystem.dylib")]
		static extern void asl_free(IntPtr o);

		[DllImport("/usr/lib/libSystem.dylib")]
		static extern IntPtr aslresponse_next(IntPtr client);

		[DllImport("/usr/lib/libSystem.dylib")]
		static extern IntPtr aslresponse_free(IntPtr client);

		[DllImport("/usr/lib/libSystem.dylib")]
		static extern int asl_set_query(IntPtr handle, string key, string value, int op);

		/// <summary>
		/// The messages this app logged, one a line.
		/// </summary>
		public static string SystemLogs()
		{
			var logs = new StringBuilder();
			var query = asl_new(Kind.Query);
			if (query == IntPtr.Zero)
				return "";
			asl_set_query(query, "Sender", System.Diagnostics.Process.GetCurrentProcess().ProcessName, 1);
			var response = asl_search(IntPtr.Zero, query);
			IntPtr message;
			while (response != IntPtr.Zero && (message = aslresponse_next(response)) != IntPtr.Zero)
				logs.AppendLine(Marshal.PtrToStringAnsi(asl_get(message, "Message")));
			if (response != IntPtr.Zero)
				aslresponse_free(response);
			asl_free(query);
			return logs.ToString();
		}
	}
}
