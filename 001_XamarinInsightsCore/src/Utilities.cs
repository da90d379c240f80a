/*
 * Small helpers; Sleep blocks the calling thread for the given number of milliseconds.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Xamarin.InsightsCore
{
	internal static class Utilities
	{
		private static readonly HashSet<object> TimersHashSet = new HashSet<object>();
		private static readonly object TimersHashSetLock = new object();

		public static void Sleep(int milliseconds)
		{
			System.Threading.Thread.Sleep(milliseconds);
		}
	}
}
