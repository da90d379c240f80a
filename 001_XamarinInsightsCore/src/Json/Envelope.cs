/*
 * Common header of every payload sent: device id, app and client versions, linked identity, and a
 * timestamp with a tie-break counter. It needs Device.platformServices set before any subclass is
 * built.
 */
using Xamarin.InsightsCore.Resources;
using Xamarin.InsightsCore.States;
using Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore.Json
{
	/// <summary>
	/// Basic packet that is sent up to the server with every event.
	/// </summary>
	internal class Envelope
	{
		/// <summary>
		/// Left out of the JSON.
		/// </summary>
		[JsonIgnore]
		public readonly int ApiRevision;

		public readonly string AppVersion;
		public readonly string AppExtraVersion;

		public readonly string ClientVersion;
		public readonly string DeviceId;

		public readonly long Timestamp;
		public readonly long InTimestampOrder;

		public readonly string LinkedIdentity;
		/// <summary>
		/// Shared by all envelope types and guarded by syncRoot.
		/// </summary>
		private static long globalCounter;
		private static long lastRecordedTimestamp;
		private static readonly object syncRoot = new object();

		private Envelope(string uniqueDeviceId, int apiRevision, string linkedIdentity)
		{
			ApiRevision = apiRevision;
			DeviceId = uniqueDeviceId;
			LinkedIdentity = linkedIdentity;
			ClientVersion = Strings.InsightsVersion;
			AppVersion = Device.platformServices.GetAppVersion();
			AppExtraVersion = Device.platformServices.GetAppExtraVersion();
			lock (syncRoot)
			{
				Timestamp = Device.platformServices.GetMilliSecondsSinceEpoch();
				// Envelopes built in the same millisecond are numbered 0, 1, 2 and so on, and a
				// new millisecond restarts at 0. Because lastRecordedTimestamp starts at 0, a
				// first timestamp of 0 gets 1.
				globalCounter = Timestamp == lastRecordedTimestamp ? globalCounter + 1 : 0;
				lastRecordedTimestamp = Timestamp;
				InTimestampOrder = globalCounter;
			}
		}

		protected Envelope(int apiRevision, string linkedIdentity)
			: this(Device.Id, apiRevision, linkedIdentity)
		{
		}
	}
}
