using System;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2.WebRequests
{
	/// <summary>
	/// The addresses of the server's pages.
	/// </summary>
	public static class WebUrlRequestService
	{
		static readonly string[] paths = { "invites/pending", "profile" };

		public static string RequestPage (SettingsWebRequestPath path, string orientation = null)
		{
			return new Uri (ServerClient.Address, paths[(int)path] + (orientation == null ? "" : "?orientation=" + orientation)).ToString ();
		}

		/// <summary>
		/// The address of the page for the path and the id.
		/// </summary>
		public static string RequestUri (SettingsWebRequestPath path, string id) => new Uri (ServerClient.Address, paths[(int)path] + "/" + id).ToString ();
	}
}
