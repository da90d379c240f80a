/*
 * Reads a string value from sysctl by name, returning null if either call fails.
 */
using System;
using System.Runtime.InteropServices;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// sysctl is a BSD mechanism for accessing system details
	/// </summary>
	internal static class SysCtl
	{
		[DllImport("/usr/lib/libSystem.dylib", SetLastError = true)]
		private static extern int sysctlbyname([MarshalAs(UnmanagedType.LPStr)] string property, IntPtr output, IntPtr oldLen, IntPtr newp, uint newlen);

		public static string GetString(string property)
		{
			// Holds a size_t, hence it is pointer-sized.
			var length = Marshal.AllocHGlobal(IntPtr.Size);
			try
			{
				Marshal.WriteIntPtr(length, IntPtr.Zero);
				// This first call passes no buffer, so sysctl only writes the needed byte count
				// into length.
				if (sysctlbyname(property, IntPtr.Zero, length, IntPtr.Zero, 0) != 0)
					return null;
				var output = Marshal.AllocHGlobal(Marshal.ReadIntPtr(length));
				try
				{
					// The second call fills a buffer of that size; both buffers are freed in the
					// finally blocks whatever happens.
					return sysctlbyname(property, output, length, IntPtr.Zero, 0) == 0 ? Marshal.PtrToStringAnsi(output) : null;
				}
				finally
				{
					Marshal.FreeHGlobal(output);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(length);
			}
		}
	}
}
