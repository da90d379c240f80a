using System;
using System.Runtime.InteropServices;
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
	}
}
