using IXTADOR.IxneLio.Shared.Services.Network;
using SystemConfiguration;
using IXTADOR.IxneLio.Shared.Extensions;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The constructor is empty, so this provider holds no state of its own.
	/// </summary>
	public class iOSNetworkConnectionStatusProvider : INetworkConnectionStatusProvider
	{
		public iOSNetworkConnectionStatusProvider ()
		{
		}
	}
}
