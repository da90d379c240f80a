using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore.Json
{
	/// <summary>
	/// This class represents a single log for the device.
	/// </summary>
	internal class Log
	{
		/// <summary>
		/// When true, Contents is binary data stored as text.
		/// </summary>
		public readonly bool IsBinary;

		public readonly string Contents;

		public readonly long Timestamp;

		public readonly string Name;

		public Log(string name, long timestamp, string contents, bool isBinary)
		{
			Name = name;
			Timestamp = timestamp;
			Contents = contents;
			IsBinary = isBinary;
		}
	}
}
