using System;

namespace IXTADOR.IxneLio.Shared.Business
{
	public class NetworkAvailabilty
	{
		public static event Action<bool> OnNetworkAvailableChanged;
	}
}
