/*
 * Tracks general network reachability with one SystemConfiguration watcher on the any-address. It
 * keeps Context's offline flag in step with that watcher and passes each change to
 * ReachabilityChanged and to the static OnNetworkStatusChanged hook. Host checks are separate
 * one-off, synchronous queries.
 */
using System;
using System.Net;
using CoreFoundation;
using IXTADOR.IxneLio.Shared.Business;
using SystemConfiguration;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Whether the phone has a network; a change also sets the app's offline flag and calls IReachabilityExtensions.OnNetworkStatusChanged.
	/// </summary>
	public class Reachability
	{
		readonly NetworkReachability reachability = new NetworkReachability (IPAddress.Any);

		public event Action<bool> ReachabilityChanged;

		public Reachability ()
		{
			// Sets the flag from the current state first, so it is right before any change
			// notification arrives.
			Context.MakeOffline (!IsNetworkReachable ());
			reachability.SetNotification (flags => {
				var online = flags.HasFlag (NetworkReachabilityFlags.Reachable);
				Context.MakeOffline (!online);
				ReachabilityChanged?.Invoke (online);
				IReachabilityExtensions.OnNetworkStatusChanged?.Invoke (online);
			});
			// Notifications are delivered on the run loop of the thread that built this object.
			reachability.Schedule (CFRunLoop.Current, CFRunLoop.ModeDefault);
		}

		public static bool IsHostReachable (string host)
		{
			NetworkReachabilityFlags flags;
			// Builds a fresh watcher on each call; if the flags can't be read, the host counts as
			// unreachable.
			return new NetworkReachability (host).TryGetFlags (out flags) && flags.HasFlag (NetworkReachabilityFlags.Reachable);
		}

		public static bool isInternetAvailable () => !Context.IsOffline;

		public bool IsNetworkReachable ()
		{
			NetworkReachabilityFlags flags;
			return reachability.TryGetFlags (out flags) && flags.HasFlag (NetworkReachabilityFlags.Reachable);
		}
	}

	public static class IReachabilityExtensions
	{
		public static Action<bool> OnNetworkStatusChanged;
	}
}
