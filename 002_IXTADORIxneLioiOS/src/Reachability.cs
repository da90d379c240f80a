using SystemConfiguration;

namespace IXTADOR.IxneLio.iOS
{
	public class Reachability
	{
		public static bool IsHostReachable (string host)
		{
			NetworkReachabilityFlags flags;
			return new NetworkReachability (host).TryGetFlags (out flags) && flags.HasFlag (NetworkReachabilityFlags.Reachable);
		}
	}
}
