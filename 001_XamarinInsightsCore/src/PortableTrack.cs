using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.Resources;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// This stores the initial call to Track, when the host calls Dispose,
	/// the duration is calculated and sent to the server.
	/// </summary>
	internal class TrackHandle : ITrackHandle
	{
		public TrackHandle(string identifier, IDictionary<string, string> dataStore = null, TrackHandleReadyEvent finishedEvent = null)
		{
			this.identifier = identifier;
			this.dataStore = new Dictionary<string, string>(dataStore ?? new Dictionary<string, string>());
			this.finishedEvent = finishedEvent;
			timer = Device.PlatformServiceExists ? Device.platformServices.GetStopwatch() : new PlatformStopWatch();
		}

		private readonly TrackHandleReadyEvent finishedEvent;

		private IDictionary<string, string> dataStore;
		private readonly string identifier;
		private readonly IStopwatch timer;
		/// <summary>
		/// Set once the track has been sent; disposing a second time raises TrackAlreadyFired.
		/// </summary>
		private bool finished;

		public void Start()
		{
			timer.Restart();
		}

		public void Stop()
		{
			timer.Stop();
		}

		public IDictionary<string, string> Data
		{
			get
			{
				return dataStore;
			}
		}

		#region IDisposable implementation
		/// <summary>
		/// Sends the track with its Duration in milliseconds.
		/// </summary>
		public void Dispose()
		{
			if (finished)
				throw new TrackAlreadyFired();
			finished = true;
			timer.Stop();
			dataStore["Duration"] = timer.ElapsedMilliseconds.ToString(CultureInfo.InvariantCulture);
			finishedEvent?.Invoke(identifier, dataStore);
		}

		#endregion
	}
	/// <summary>
	/// This exception is thrown when the developer is attempting to dispose an already disposed handler class.
	/// </summary>
	internal class TrackAlreadyFired: Exception
	{
		public TrackAlreadyFired()
			: base("This track has already been sent")
		{
		}
	}
}
