/*
 * Exposes the Apple app id from Apikeys as AppID.
 */
namespace IXTADOR.IxneLio.Shared
{
	public static class GameAPIKeys
	{
		public static string AppID => Apikeys.appsFlyerAppleAppId;
	}
}
