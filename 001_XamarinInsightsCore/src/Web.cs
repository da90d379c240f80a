/*
 * Web-layer types: a two-value compression choice, a string callback delegate, and three
 * reachability states numbered 0 to 2.
 */
namespace Xamarin.InsightsCore
{
	internal enum WebPosterCompression
	{
		None,
		GZip
	}

	internal delegate void WebPostBlobWithCallbackCallback(string returnValue);

	internal enum NetworkStatus
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaWiFiNetwork = 2
	}
}
