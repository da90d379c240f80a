using System.Linq;
using System.Threading.Tasks;
using IXTADOR.IxneLio.iOS;
using StoreKit;

namespace IXTADOR.IxneLio.Shared.Business.Content
{
	/// <summary>
	/// Hands a bought product to the user: marked as owned, the app unlocked by an unlock, and the store's transaction finished.
	/// </summary>
	public static class ContentProvider
	{
		public static Task<bool> DidDeliverPurchase(string productId) => Task.FromResult(InternalProductHandler.HasProduct(productId));

		public static Task<bool> ProvideContent(string productId)
		{
			InternalProductHandler.SaveProductToKeychain(productId);
			if (Utils.GetLocalizedProducts().Any(p => p.Pid == productId && p.Inventory?.InventoryType == ProductTypes.Unlock))
				Utils.Upgrade();
			foreach (var transaction in SKPaymentQueue.DefaultQueue.Transactions.Where(t => t.Payment.ProductIdentifier == productId))
				iOS.Model.PurchaseManager.FinishTransaction(transaction, true);
			return Task.FromResult(true);
		}
	}
}
