// Stand-in for Xamarin.iOS's CoreTelephony namespace: the phone has no SIM, so there is no carrier.
using Foundation;

namespace CoreTelephony
{
	public class CTTelephonyNetworkInfo : NSObject
	{
		public CTCarrier SubscriberCellularProvider => null;
	}

	public class CTCarrier : NSObject
	{
		public string CarrierName { get; internal set; }
	}
}
