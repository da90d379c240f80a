using System;
using System.Collections.Generic;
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
		}

		private IDictionary<string, string> dataStore;
		private readonly string identifier;
		private readonly IStopwatch timer;
		/// <summary>
		/// Set once the track has been sent; disposing a second time raises TrackAlreadyFired.
		/// </summary>
		private bool finished;

		public void Start()
		{
		}

		public void Stop()
		{
		}

		public IDictionary<string, string> Data
		{
			get;
		}

		#region IDisposable implementation
		public void Dispose()
		{
		}

		#endregion
	}
	/// <summary>
	/// This exception is thrown when the developer is attempting to dispose an already disposed handler class.
	/// </summary>
	internal class TrackAlreadyFired: Exception
	{
		public TrackAlreadyFired()
		{
		}
	}
}
