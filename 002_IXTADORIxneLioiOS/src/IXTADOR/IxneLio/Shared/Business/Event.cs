/*
 * Holds one server event: its code, name, country, challenge, dates, image address, translated
 * texts and products.
 */
using System;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// An event on the server; EventId 0 is the weekend event.
	/// </summary>
	public class Event
	{
		public int EventId { get; set; }

		public string Code { get; set; }

		public string Name { get; set; }

		public string Country { get; set; }

		public string ChallengeId { get; set; }

		public DateTime StartDate { get; set; }

		public DateTime EndDate { get; set; }

		/// <summary>
		/// Formats the day without a leading zero, the short month name and the four-digit year,
		/// using the current culture's names.
		/// </summary>
		public string EndDateStr => EndDate.ToString ("d MMM yyyy");

		public string UrlEventImage { get; set; }

		public EventMessages Messages { get; set; }

		public System.Collections.Generic.List<EventProduct> Products { get; set; }
	}

	public class EventMessages
	{
		public string TranslatedEventText { get; set; }

		public string TranslatedEventExtraText { get; set; }
	}
}
