/*
 * Static entry point that forwards a restore request to InAppPurchaseService.RestorePurchases.
 */
namespace IXTADOR.IxneLio.iOS
{
	public static class IxnelioStoreService
	{
		public static void restorePurchase () => InAppPurchaseService.RestorePurchases ();
	}
}
