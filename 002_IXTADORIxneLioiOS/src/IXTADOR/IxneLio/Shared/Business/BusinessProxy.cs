/*
 * Provides one shared LocalizationService, which fetches the text dictionary from the server's
 * "localization" path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business
{
	public static class BusinessProxy
	{
		public static LocalizationService LocalizationService { get; } = new LocalizationService ();
	}

	public class LocalizationService
	{
		public Dictionary<string, string> Texts { get; private set; }

		/// <summary>Fetches the texts of the app from the server.</summary>
		public void DownloadLocalizationData ()
		{
			// Runs the request on the thread pool and blocks on Result until it finishes. A
			// failure is thrown as an AggregateException and leaves Texts unchanged.
			Texts = Task.Run (() => ServerClient.GetAsync<Dictionary<string, string>> ("localization")).Result;
		}
	}
}
