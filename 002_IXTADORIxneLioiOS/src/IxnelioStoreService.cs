namespace IXTADOR.IxneLio.iOS
{
	public static class IxnelioStoreService
	{
		public static void restorePurchase () => Model.PurchaseManager.Restore ();
	}
}
