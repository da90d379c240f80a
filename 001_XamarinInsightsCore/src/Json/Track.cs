using Xamarin.InsightsCore.Resources;
using Xamarin.InsightsCore.States;
using System.Collections.Generic;

namespace Xamarin.InsightsCore.Json
{
	/// <summary>
	/// Small class containing information about a single track event.
	/// </summary>
	internal class Track : Envelope
	{
		public IDictionary<string, string> Properties;

		public string TrackId;

		public Track(string linkedIdentity)
			: base(Numbers.ApiRevision, linkedIdentity)
		{
		}
	}
}
