using System.Collections.Generic;

namespace IXTADOR.IxneLio.iOS
{
	public class NetworkService
	{
		public static NetworkService service { get; } = new NetworkService ();

		/// <summary>
		/// The messages about the connection shown to the user.
		/// </summary>
		public List<string> MessagesList { get; } = new List<string> ();
	}
}
