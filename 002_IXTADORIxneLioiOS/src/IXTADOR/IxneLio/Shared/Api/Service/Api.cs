using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Net;
using UIKit;

namespace IXTADOR.IxneLio.Shared.Api.Service
{
	/// <summary>
	/// The training videos' calls to the server.
	/// </summary>
	public static class Api
	{
		static readonly HttpClient http = new HttpClient ();

		/// <summary>
		/// Downloads the video's thumbnail into the documents folder and keeps its path on the item.
		/// </summary>
		public static void getMediaThumb (string id, string title, bool force)
		{
			var data = Task.Run (() => http.GetByteArrayAsync (new Uri (ServerClient.Address, "media/" + Uri.EscapeDataString (id) + "/thumb"))).Result;
			var path = File.InDocuments (id + "-thumb.png");
			System.IO.File.WriteAllBytes (path, data);
			Session.CurrentMission.Items.First (item => item.id == id).thumbpath = path;
		}

		/// <summary>
		/// Asks the licence server for the video's key; true when it gives one.
		/// </summary>
		public static bool pegarLicenca (string id, string title, bool force)
		{
			var response = Task.Run (() => http.PostAsync (new Uri (ServerClient.Address, "licence?id=" + Uri.EscapeDataString (id)), null)).Result;
			return response.IsSuccessStatusCode;
		}
	}

	public static class File
	{
		public static string InDocuments (string name) => System.IO.Path.Combine (iOS.Model.Instance.workingDocsDir, name);

		public static bool ExistImage (string name) => System.IO.File.Exists (InDocuments (name));
	}

	public static class Tablet
	{
		public static int WidthScreen => (int)IxneLioScreen.WidthInPixels;
	}
}
