/*
 * Two small static helpers: a random six-digit code, and an extension that copies an array without
 * its last element.
 */
using System;
using System.Linq;

namespace IXTADOR.IxneLio.Shared.Helper
{
	public static class DataHelpers
	{
		/// <summary>
		/// A random six-digit registration code.
		/// </summary>
		public static int getRndRegistrationCo ()
		{
			// The upper bound is exclusive, so the result runs from 100000 to 999999 and always
			// has six digits.
			return Random.Shared.Next (100000, 1000000);
		}

		public static T[] RemoveLast<T> (this T[] items)
		{
			// Builds a new array. On an empty array Take gets -1, which yields nothing, so the
			// result is an empty array.
			return items.Take (items.Length - 1).ToArray ();
		}
	}
}
