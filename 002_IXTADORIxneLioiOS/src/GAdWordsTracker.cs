/*
 * Static entry points for launch, registration and in-app purchase events; their bodies are empty,
 * so calls change nothing.
 */
using SystemConfiguration;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Services;

namespace IXTADOR.IxneLio.iOS
{
	public static class GAdWordsTracker
	{
		public const string conversionId = "YOUR_CONVERSION_ID";
		public const string zeroValue = "0.00";

		public static void FinishedLaunching()
		{
		}

		public static void Registered()
		{
		}

		public static void InAppPurchase(string price)
		{
		}
	}
}
