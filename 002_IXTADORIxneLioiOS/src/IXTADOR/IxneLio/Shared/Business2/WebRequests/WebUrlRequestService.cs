using System;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2.WebRequests
{
	public static class WebUrlRequestService
	{
		/// <summary>
		/// The server's address of the page for the path and the id.
		/// </summary>
		public static string RequestUri (string path, string id) => new Uri (ServerClient.Address, path + "/" + id).ToString ();
	}
}
