using System;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Services.Network;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// Tells the app, on its UI thread, each time the network comes or goes.
	/// </summary>
	public class NetworkAvailabilty
	{
		public static event Action<bool> OnNetworkAvailableChanged;

		public NetworkAvailabilty ()
		{
			var dispatcher = Services.GetService<IDispatchOnUIThread> ();
			Services.GetService<INetworkConnectionStatusProvider> ().NetworkStatusChanged += available => dispatcher.Invoke (() => OnNetworkAvailableChanged?.Invoke (available));
		}
	}
}
