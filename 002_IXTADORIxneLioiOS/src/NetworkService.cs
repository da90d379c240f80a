using System;

namespace IXTADOR.IxneLio.iOS
{
	public class NetworkService
	{
		public static readonly NetworkService service = new NetworkService ();

		public string PrintError (Exception error) => "The server could not be reached: " + error.Message;
	}
}
