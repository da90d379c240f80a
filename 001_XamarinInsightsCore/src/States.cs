/*
 * Fixed choices for network state, compression type and compression direction.
 */
namespace Xamarin.InsightsCore.States
{
	internal enum FuzzyNetworkState
	{
		Unknown,
		Offline,
		Mobile,
		WiFi
	}

	internal enum CompressionType
	{
		None,
		GZip
	}

	internal enum CompressionMode
	{
		Uncompressed,
		Compress,
		Decompress
	}
}
