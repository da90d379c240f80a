/*
 * Forwards network-status subscriptions to the Reachability held in AppDelegate.Reachable,
 * creating one on first subscription if none exists, so every later subscriber shares that same
 * instance.
 */
using System;
using IXTADOR.IxneLio.Shared.Services.Network;
using SystemConfiguration;

namespace IXTADOR.IxneLio.iOS
{
	public class iOSNetworkConnectionStatusProvider : INetworkConnectionStatusProvider
	{
		public iOSNetworkConnectionStatusProvider ()
		{
		}

		public event Action<bool> NetworkStatusChanged {
			add { (AppDelegate.Reachable ?? (AppDelegate.Reachable = new Reachability ())).ReachabilityChanged += value; }
			remove { AppDelegate.Reachable.ReachabilityChanged -= value; }
		}
	}
}
