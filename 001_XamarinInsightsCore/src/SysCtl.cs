using System;
using System.Runtime.InteropServices;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// sysctl is a BSD mechanism for accessing system details
	/// </summary>
	internal static class SysCtl
	{
		/// <summary>
		/// SetLastError allows errno to be read through Marshal.GetLastWin32Error after a failure.
		/// </summary>
		[DllImport("/usr/lib/libSystem.dylib", SetLastError = true)]
		private static extern int sysctlbyname([MarshalAs(UnmanagedType.LPStr)] string property, IntPtr output, IntPtr oldLen, IntPtr newp, uint newlen);
	}
}
