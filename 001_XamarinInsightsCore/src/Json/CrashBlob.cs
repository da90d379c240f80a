/*
 * Envelope carrying a raw crash report; TinyJson writes Blob as a Base64 string, and BlobType
 * names its format, such as plcrashreporter.
 */
using Xamarin.InsightsCore.Resources;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore.Json
{
	internal static class CrashBlobTypes
	{
		public const string PLCrashReporter = "plcrashreporter";
	}

	internal class CrashBlob : Envelope
	{
		public byte[] Blob;

		public string BlobType;

		public CrashBlob(string linkedIdentity)
			: base(Numbers.ApiRevision, linkedIdentity)
		{
		}
	}
}
