using System;

namespace IXTADOR.IxneLio.Shared.Business
{
	public class NetworkAvailabilty
	{
		public static event Action<bool> OnNetworkAvailableChanged;

		public static void Changed (bool available) => OnNetworkAvailableChanged?.Invoke (available);
	}
}
