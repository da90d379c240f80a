using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// State is static, so every instance shares a single network view and a single poster.
	/// </summary>
	internal class NetworkAvailability : INetworkAvailability
	{
		/// <summary>
		/// Volatile on a lock object has no effect on locking; lockObj is the other lock in this
		/// class.
		/// </summary>
		private static volatile object clientPosterLock = new object();
		private static IWebPoster clientPoster;
		private static volatile FuzzyNetworkState networkState;
		private static volatile bool forceCommunication;

		private static volatile bool testCommunicationResult;
		private static volatile int lastCommunicationTime;
		/// <summary>
		/// Not volatile, unlike its neighbours.
		/// </summary>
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
		}

		public FuzzyNetworkState NetworkState
		{
			set {}
		}

		public bool ForceCommunication
		{
			set {}
		}

		public int LastCommunicationTime
		{
			set {}
		}

		public bool IsActive
		{
			set {}	
		}

		public string IsActiveReason
		{
			get;
		}
	}
}
