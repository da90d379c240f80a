/*
 * Minimal logger that writes prefixed lines to standard error. A single shared instance is reached
 * through Default or Instance.
 */
using System;

namespace IXTADOR.IxneLio.Shared
{
	public class MWLogger
	{
		public static MWLogger Default { get; } = new MWLogger ();

		/// <summary>
		/// Returns the same object as Default.
		/// </summary>
		public static MWLogger Instance => Default;

		public void Info (string message)
		{
			Console.Error.WriteLine ("INFO " + message);
		}

		/// <summary>
		/// Joins the parts with single spaces: Error("a", "b") writes "ERROR a b".
		/// </summary>
		public void Error (params string[] parts)
		{
			Console.Error.WriteLine ("ERROR " + string.Join (" ", parts));
		}
	}
}
