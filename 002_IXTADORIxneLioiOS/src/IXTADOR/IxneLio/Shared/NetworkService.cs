using System.Collections.Generic;

namespace IXTADOR.IxneLio.Shared
{
	public enum NetworkExceptions { EnormousServerError }

	/// <summary>
	/// The network messages shown to the user until closed.
	/// </summary>
	public class NetworkService
	{
		public static readonly NetworkService service = new NetworkService ();

		public readonly List<NetworkExceptions> MessagesList = new List<NetworkExceptions> ();

		public string PrintError (System.Exception error) => "The server could not be reached: " + error.Message;
	}
}
