// Stand-in for Xamarin.iOS's SystemConfiguration namespace: network reachability answered from this machine's network interfaces.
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

		public NetworkReachability (IPAddress address)
		{
		}

		public NetworkReachability (string host)
		{
		}

		public bool TryGetFlags (out NetworkReachabilityFlags flags)
		{
			flags = NetworkInterface.GetIsNetworkAvailable () ? NetworkReachabilityFlags.Reachable : 0;
			return true;
		}

		public bool SetNotification (Notification callback)
		{
			this.callback = callback;
			return true;
		}

		public bool Schedule (CFRunLoop runLoop, NSString mode)
		{
			NetworkChange.NetworkAvailabilityChanged += (s, e) => {
				NetworkReachabilityFlags flags;
				if (TryGetFlags (out flags))
					callback?.Invoke (flags);
			};
			return true;
		}
	}
}
