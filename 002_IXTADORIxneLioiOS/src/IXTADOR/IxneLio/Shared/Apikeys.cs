/*
 * App-wide constants: two app keys and the legal-text flag that the settings table reads.
 */
namespace IXTADOR.IxneLio.Shared
{
	public static class Apikeys
	{
		public const string appsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";
		public const string appsFlyerAppleAppId = "YOUR_APPLE_APP_ID";
		public const bool hasAndroidLegalText = true;
	}
}
