/*
 * Adapts InAppPurchaseManager's notification-based StoreKit flow to a task-based billing
 * interface. The constructor subscribes to four notifications on the default center, and Dispose
 * removes them, so an instance keeps listening until it is disposed. Localize records a pending
 * TaskCompletionSource for a product list and asks Model.PurchaseManager for product data.
 * ProductsFetched then copies prices into every pending list and completes each task with true,
 * while RequestFailed completes them with false. TransactionSucceeded and TransactionFailed add or
 * remove entries in a product-id-to-transaction map.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using StoreKit;
using System.Collections.Generic;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Services.InAppBilling;

namespace IXTADOR.IxneLio.iOS
{
	public class ITunesBillingService : IXTADOR.IxneLio.Shared.ViewModels.IInAppBillingService, IDisposable
	{
		private NSObject productsFetchedObserver;
		private NSObject requestFailedObserver;
		private NSObject transactionSucceededObserver;
		private NSObject transactionFailedObserver;

		private Dictionary<string, string> prices = null;
		private Dictionary<string, object> purchases = new Dictionary<string, object>();
		/// <summary>
		/// Keyed by list reference, not by list contents, since List does not override equality.
		/// </summary>
		private readonly Dictionary<List<LocalizedProduct>, TaskCompletionSource<bool>> requests = new Dictionary<List<LocalizedProduct>, TaskCompletionSource<bool>>();

		public ITunesBillingService()
		{
			productsFetchedObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppPurchaseManager.InAppPurchaseManagerProductsFetchedNotification, ProductsFetched);
			requestFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppPurchaseManager.InAppPurchaseManagerRequestFailedNotification, RequestFailed);
			transactionSucceededObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppPurchaseManager.InAppPurchaseManagerTransactionSucceededNotification, TransactionSucceeded);
			transactionFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppPurchaseManager.InAppPurchaseManagerTransactionFailedNotification, TransactionFailed);
		}

		/// <summary>The products last given their prices.</summary>
		public List<LocalizedProduct> LocalizedProducts { get; private set; } = new List<LocalizedProduct>();

		/// <summary>Gives the products the App Store's prices; one the store does not know keeps none.</summary>
		public Task Localize(List<LocalizedProduct> products)
		{
			var fetched = new TaskCompletionSource<bool>();
			requests[products] = fetched;
			// Only each product's Pid is sent to the store; prices come back later through the
			// ProductsFetched notification.
			Model.PurchaseManager.RequestProductData(products.Select(p => p.Pid).ToList());
			return fetched.Task;
		}

		public async Task<PurchaseTransactionResult> PurchaseProduct(string productId)
		{
			// First throws InvalidOperationException when productId is not in LocalizedProducts,
			// so a Localize call whose list contains it must have completed first.
			var status = await InAppPurchaseService.BuyProduct(LocalizedProducts.First(p => p.Pid == productId));
			// Every status other than Success, whatever its reason, is reported as Failed.
			return status == PurchaseProductRequestStatus.Success ? PurchaseTransactionResult.Completed : PurchaseTransactionResult.Failed;
		}

		public void Dispose()
		{
			NSNotificationCenter.DefaultCenter.RemoveObserver(productsFetchedObserver);
			NSNotificationCenter.DefaultCenter.RemoveObserver(requestFailedObserver);
			NSNotificationCenter.DefaultCenter.RemoveObserver(transactionSucceededObserver);
			NSNotificationCenter.DefaultCenter.RemoveObserver(transactionFailedObserver);
		}

		private void ProductsFetched(NSNotification notification)
		{
			// Keys are store product ids and values are the strings ReceivedResponse built; for
			// example, symbol "€" and price 1.99 give "€1.99".
			prices = notification.UserInfo.Keys.ToDictionary(key => key.ToString(), key => notification.UserInfo[key].ToString());
			// Iterates over a snapshot, because entries are removed inside the loop and changing a
			// Dictionary while enumerating it throws.
			foreach (var request in requests.ToList())
			{
				foreach (var product in request.Key)
					if (prices.TryGetValue(product.Pid, out var price))
						product.Price = price;
				// One fetched notification resolves every pending request, and LocalizedProducts
				// ends up as the last list handled.
				LocalizedProducts = request.Key;
				requests.Remove(request.Key);
				request.Value.SetResult(true);
			}
		}

		private void RequestFailed(NSNotification notification)
		{
			// Again a snapshot, for the same reason; every pending task completes with false
			// rather than faulting.
			foreach (var request in requests.ToList())
			{
				requests.Remove(request.Key);
				request.Value.SetResult(false);
			}
		}

		private void TransactionSucceeded(NSNotification notification)
		{
			// Relies on FinishTransaction posting the transaction under the "transaction" key; any
			// other payload fails the cast.
			var transaction = (SKPaymentTransaction)notification.UserInfo["transaction"];
			// A later success for the same product replaces the earlier transaction.
			purchases[transaction.Payment.ProductIdentifier] = transaction;
		}

		private void TransactionFailed(NSNotification notification)
		{
			var transaction = (SKPaymentTransaction)notification.UserInfo["transaction"];
			// Removing an id that is not present does nothing.
			purchases.Remove(transaction.Payment.ProductIdentifier);
		}
	}
}
