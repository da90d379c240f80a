using System;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2.WebRequests
{
	public enum SettingsWebRequestPath { PendingInvitesViewPath }

	/// <summary>
	/// The addresses of the server's pages.
	/// </summary>
	public static class WebUrlRequestService
	{
		static readonly string[] paths = { "invites/pending" };

		public static string RequestPage (SettingsWebRequestPath path, string orientation = null)
		{
			return new Uri (ServerClient.Address, paths[(int)path] + (orientation == null ? "" : "?orientation=" + orientation)).ToString ();
		}
	}
}
