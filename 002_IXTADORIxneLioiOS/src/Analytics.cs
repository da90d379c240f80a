/*
 * Sends named, timestamped events, using the enum member name as the event id.
 */
using System;
using System.Collections.Generic;
using Xamarin;

namespace IXTADOR.IxneLio.iOS
{
	public class Analytics
	{
		public static Analytics Default { get; } = new Analytics ();

		public enum TrackableEvent
		{
			GlobaloptionTrainingSelected,
			GlobaloptionLogoutSelected,
			GlobaloptionAboutUsSelected,
		}

		public void Track (TrackableEvent trackableEvent, DateTime time)
		{
			// The "o" format writes the time as round-trip ISO 8601 text, offset or kind included.
			Insights.Track (trackableEvent.ToString (), new Dictionary<string, string> { { "time", time.ToString ("o") } });
		}
	}
}
