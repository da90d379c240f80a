using Xamarin.InsightsCore.Resources;

namespace Xamarin.InsightsCore.Json
{
	/// <summary>
	/// Used to send the case where the device sends the device information to the server.
	/// This occurs once to send the raw device information to the server.
	/// </summary>
	internal class DeviceInfo : Envelope
	{
		public DeviceInfoData DeviceInfoData;

		public DeviceInfo(string linkedIdentity)
			: base(Numbers.ApiRevision, linkedIdentity)
		{
		}
	}
}
