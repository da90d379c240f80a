/*
 * Re-exposes InAppPurchaseManager's notification names, and the ids of two unlock products, under
 * the names the unlock screens use. Observers using either class's field receive the same
 * notifications, because each field holds the manager's own NSString. The static readonly fields
 * take those values when each class is first initialised.
 */
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The store's notifications and products under the names the unlock screens use.</summary>
	public static class InAppStore
	{
		/// <summary>
		/// Full store ids. ProductId.GetCleanProductId turns this one into "UnlockYear".
		/// </summary>
		public const string IAP_SECOND_UNLOCK_YEAR_PRODUCT_ID = "IXTADOR.IxneLio.iAP.UnlockYear";
		public const string IAP_FIRST_UNLOCK_MONTH_PRODUCT_ID = "IXTADOR.IxneLio.iAP.UnlockMonth";

		/// <summary>
		/// Copied once from the manager at class initialisation, so this field and the manager's
		/// field name the same notification.
		/// </summary>
		public static readonly NSString ProductsFetched = InAppPurchaseManager.InAppPurchaseManagerProductsFetchedNotification;
		public static readonly NSString InAppPurchaseRequestFailed = InAppPurchaseManager.InAppPurchaseManagerRequestFailedNotification;
		public static readonly NSString InAppPurchaseTransactionSucceeded = InAppPurchaseManager.InAppPurchaseManagerTransactionSucceededNotification;
		public static readonly NSString InAppPurchaseTransactionFailed = InAppPurchaseManager.InAppPurchaseManagerTransactionFailedNotification;
	}

	public static class UpgradeVM
	{
		/// <summary>
		/// The same notification as InAppStore.ProductsFetched, under a second name.
		/// </summary>
		public static readonly NSString AppProductsFetched = InAppPurchaseManager.InAppPurchaseManagerProductsFetchedNotification;
		public static readonly NSString AppProductsRequestFailed = InAppPurchaseManager.InAppPurchaseManagerRequestFailedNotification;
	}
}
