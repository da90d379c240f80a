/*
 * A plain data holder that pairs a price string with a country code.
 */
using Foundation;
using System.Net.Http;

namespace IXTADOR.IxneLio.iOS
{
	public class ITunesPrice
	{
		public ITunesPrice () { }

		public string Price { get; set; }

		public string CountryCode { get; set; }
	}
}
