/*
 * Passes the in-app purchase manager's four notification names through under settings names, and
 * gives the host of the server address as the place where store purchases are checked.
 */
using Foundation;
using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared
{
	public static class AppSettings
	{
		/// <summary>
		/// Each of these four properties reads the manager's value again on every access instead of
		/// keeping a copy of its own.
		/// </summary>
		public static NSString IapProductsFetchedNotification => InAppPurchaseManager.InAppPurchaseManagerProductsFetchedNotification;
		public static NSString IapRequestFailedNotification => InAppPurchaseManager.InAppPurchaseManagerRequestFailedNotification;
		public static NSString IapTransactionSucceededNotification => InAppPurchaseManager.InAppPurchaseManagerTransactionSucceededNotification;
		public static NSString IapTransactionFailedNotification => InAppPurchaseManager.InAppPurchaseManagerTransactionFailedNotification;

		/// <summary>
		/// The host of the server address setting, where the store's purchases are checked.
		/// </summary>
		public static string iapCheckUrl => Net.ServerClient.Address.Host;
	}
}
