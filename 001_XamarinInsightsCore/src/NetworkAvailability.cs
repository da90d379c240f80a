/*
 * Tracks whether the service can be reached. All state is static, so every instance shares one
 * view, and the latest constructor call replaces the shared poster. A ping through
 * TestCommunication sets the reachable flag, and the network state and the forcing switch then
 * decide what IsActive reports.
 */
using System;
using System.Collections.Generic;
using Xamarin.InsightsCore.Resources;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	internal class NetworkAvailability : INetworkAvailability
	{
		private static volatile object clientPosterLock = new object();
		private static IWebPoster clientPoster;
		private static volatile FuzzyNetworkState networkState;
		private static volatile bool forceCommunication;

		private static volatile bool testCommunicationResult;
		private static volatile int lastCommunicationTime;
		private static bool isActiveOverride;
		private static object lockObj = new object();

		private static IWebPoster ClientPoster
		{
			set
			{
				clientPoster = value;
			}
		}

		public NetworkAvailability(IWebPoster clientPoster)
		{
			lock (clientPosterLock)
			{
				ClientPoster = clientPoster;
			}
		}

		/// <summary>
		/// Going offline makes the service count as unreachable; coming back fires NetworkActive,
		/// so queued journals are sent (after a ping).
		/// </summary>
		public FuzzyNetworkState NetworkState
		{
			get { return networkState; }
			set
			{
				// Going from Offline to any other state fires NetworkActive; a change between two
				// non-offline states fires nothing; any change to Offline clears the ping result
				// instead.
				var wasOffline = networkState == FuzzyNetworkState.Offline;
				networkState = value;
				if (value == FuzzyNetworkState.Offline)
					IsActive = false;
				else if (wasOffline)
					MessageBus.FireEvent(MessageBusEvent.NetworkActive);
			}
		}

		public bool ForceCommunication
		{
			get { return forceCommunication; }
			set { forceCommunication = value; }
		}

		public int LastCommunicationTime
		{
			get { return lastCommunicationTime; }
			set { lastCommunicationTime = value; }
		}

		/// <summary>
		/// True while the service answered its last ping and nothing has failed since.
		/// </summary>
		public bool IsActive
		{
			// Setting true while offline still reads false, and forcing wins over both.
			get { return forceCommunication || (isActiveOverride && networkState != FuzzyNetworkState.Offline); }
			set { isActiveOverride = value; }	
		}

		public string IsActiveReason
		{
			get
			{
				if (forceCommunication)
					return "communication is forced";
				if (networkState == FuzzyNetworkState.Offline)
					return "the device is offline";
				return isActiveOverride ? "the service answered" : "the service has not answered a ping";
			}
		}

		/// <summary>
		/// Pings the service; a reply that asks for the device info fires SendDeviceInfo.
		/// </summary>
		public bool TestCommunication(string apiHost)
		{
			IDictionary<string, string> reply;
			try
			{
				// Locked so a constructor cannot swap the poster in the middle of a ping.
				lock (clientPosterLock)
				{
					reply = clientPoster.TestPing(apiHost);
				}
			}
			catch (Exception)
			{
				// Any failure, timeouts included, counts as an empty reply and therefore as
				// unreachable.
				reply = new Dictionary<string, string>();
			}
			// The ping succeeded only if the reply holds the PingOkayReply key, and only then can
			// the device-info request fire.
			testCommunicationResult = reply.ContainsKey(Strings.PingOkayReply);
			IsActive = testCommunicationResult;
			if (testCommunicationResult && reply.ContainsKey(Strings.PingRequestDeviceInfoReply))
				MessageBus.FireEvent(MessageBusEvent.SendDeviceInfo);
			return testCommunicationResult;
		}
	}
}
