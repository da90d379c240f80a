using System;

namespace IXTADOR.IxneLio.Shared.Services.Network
{
	/// <summary>
	/// The platform's word on whether the phone has a network: true when it comes back, false when it goes.
	/// </summary>
	public interface INetworkConnectionStatusProvider
	{
		event Action<bool> NetworkStatusChanged;
	}
}
