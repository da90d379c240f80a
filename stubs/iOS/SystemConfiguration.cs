// Stand-in for Xamarin.iOS's SystemConfiguration namespace: network reachability answered from this machine's network interfaces, or as the driver's `network off|on` set it.
using System;
using System.Net;
using System.Net.NetworkInformation;
using CoreFoundation;
using Foundation;

namespace SystemConfiguration
{
	[Flags]
	public enum NetworkReachabilityFlags : uint
	{
		Reachable = 1 << 1,
		ConnectionRequired = 1 << 2,
		IsWWAN = 1 << 18,
	}

	public class NetworkReachability : NSObject
	{
		public delegate void Notification (NetworkReachabilityFlags flags);

		Notification callback;

		static bool? available;
		static event Action changed;

		/// <summary>
		/// The driver's `network off|on`: from now on the network is (not) there, and those scheduled hear it.
		/// </summary>
		internal static void Set (bool on)
		{
			available = on;
			changed?.Invoke ();
		}

		public NetworkReachability (IPAddress address)
		{
		}

		public NetworkReachability (string host)
		{
		}

		public bool TryGetFlags (out NetworkReachabilityFlags flags)
		{
			flags = (available ?? NetworkInterface.GetIsNetworkAvailable ()) ? NetworkReachabilityFlags.Reachable : 0;
			return true;
		}

		public bool SetNotification (Notification callback)
		{
			this.callback = callback;
			return true;
		}

		public bool Schedule (CFRunLoop runLoop, NSString mode)
		{
			Action tell = () => {
				NetworkReachabilityFlags flags;
				if (TryGetFlags (out flags))
					callback?.Invoke (flags);
			};
			NetworkChange.NetworkAvailabilityChanged += (s, e) => tell ();
			changed += tell;
			return true;
		}
	}
}
