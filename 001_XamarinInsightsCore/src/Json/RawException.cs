using Xamarin.InsightsCore.Resources;

namespace Xamarin.InsightsCore.Json
{
	/// <summary>
	/// Represents all the information that gets sent to the server.
	/// </summary>
	internal class RawException : Envelope
	{
		public ExceptionMessage RawStackTrace;

		public AppState AppState;

		public DeviceState DeviceState;

		public string Source;

		public RawException(string linkedIdentity)
			: base(Numbers.ApiRevision, linkedIdentity)
		{
		}
	}
}
