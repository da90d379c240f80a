using System;

namespace IXTADOR.IxneLio.Shared
{
	public class MWLogger
	{
		public static MWLogger Default { get; } = new MWLogger ();

		public void Error (params string[] parts)
		{
			Console.Error.WriteLine ("ERROR " + string.Join (" ", parts));
		}
	}
}
