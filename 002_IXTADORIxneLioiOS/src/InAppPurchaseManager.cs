/*
 * Wraps StoreKit for the app: it fetches product prices, starts and restores payments, and reports
 * outcomes through NSNotificationCenter notifications and the TransactionEnded event. The
 * constructor creates a CustomPaymentObserver bound to this manager and registers it with the
 * default payment queue. StoreKit then calls the observer's UpdatedTransactions for every
 * transaction change, and the observer routes purchased, failed and restored states back to the
 * matching manager method. Price lookups start in RequestProductData and end in ReceivedResponse
 * or RequestFailed, each of which posts a notification. InternalProductHandler separately records
 * owned products as keychain entries under a fixed prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.Shared.Business.Content;
using StoreKit;

namespace IXTADOR.IxneLio.iOS
{
	public class InAppPurchaseManager : SKProductsRequestDelegate
	{
		public static NSString InAppPurchaseManagerProductsFetchedNotification = new NSString("InAppPurchaseManagerProductsFetchedNotification");
		public static NSString InAppPurchaseManagerTransactionFailedNotification = new NSString("InAppPurchaseManagerTransactionFailedNotification");
		public static NSString InAppPurchaseManagerTransactionSucceededNotification = new NSString("InAppPurchaseManagerTransactionSucceededNotification");
		public static NSString InAppPurchaseManagerRequestFailedNotification = new NSString("InAppPurchaseManagerRequestFailedNotification");
		public static NSString InAppPurchaseManagerPurchaseFailedNotification = new NSString("InAppPurchaseManagerPurchaseFailedNotification");
		/// <summary>
		/// Holds the most recent products request; each RequestProductData call replaces it.
		/// </summary>
		SKProductsRequest productsRequest;
		/// <summary>
		/// Registered with the default queue in the constructor and detached only by
		/// RemoveTransactionObserver.
		/// </summary>
		public CustomPaymentObserver theObserver;

		public InAppPurchaseManager ()
		{
			theObserver = new CustomPaymentObserver(this);
			SKPaymentQueue.DefaultQueue.AddTransactionObserver(theObserver);
		}

		/// <summary>
		/// A payment the store has answered or restored: paid (still to be finished once its content is provided) or failed.
		/// </summary>
		public event Action<SKPaymentTransaction> TransactionEnded;

		/// <summary>
		/// The app's product id for a product id of the store, or null for one the app does not sell.
		/// </summary>
		public static async Task<string> StoreProduct(string storeProductId)
		{
			// Loads the product list on every call, then matches on PurchaseIdiOS; with no match,
			// the null-conditional yields null instead of throwing.
			return (await Model.Instance.GetProducts()).FirstOrDefault(p => p.PurchaseIdiOS == storeProductId)?.Pid;
		}

		public static Action Done{ 
			private get; 
			set; 
		}

		public void RemoveTransactionObserver ()
		{
			SKPaymentQueue.DefaultQueue.RemoveTransactionObserver(theObserver);
		}

		// Request list of all products available to the user
		public void RequestProductData (List<string> productIds)
		{
			// Each id is wrapped in an NSString inside an NSSet, so duplicate ids are requested
			// once.
			productsRequest = new SKProductsRequest(new NSSet(productIds.Select(id => (NSObject)new NSString(id)).ToArray()));
			// The delegate must be set before Start so that ReceivedResponse and RequestFailed on
			// this instance receive the outcome.
			productsRequest.Delegate = this;
			productsRequest.Start();
		}

		// Receive response to request for a list of info on all products available
		public override void ReceivedResponse (SKProductsRequest request, SKProductsResponse response)
		{
			// Builds the dictionary from two parallel arrays, price strings as values and product
			// identifiers as keys. The currency symbol is simply prefixed to the price, with no
			// locale formatting. Ids the store does not recognise are absent from
			// response.Products and so get no entry.
			var prices = NSDictionary.FromObjectsAndKeys(response.Products.Select(p => (object)(p.PriceLocale.CurrencySymbol + p.Price)).ToArray(), response.Products.Select(p => (object)p.ProductIdentifier).ToArray());
			NSNotificationCenter.DefaultCenter.PostNotificationName(InAppPurchaseManagerProductsFetchedNotification, this, prices);
		}

		// Call this method to initiate actually buying something
		public void PurchaseProduct (string appStoreProductId)
		{
			// This only queues the payment; its outcome arrives later through
			// CustomPaymentObserver.UpdatedTransactions.
			SKPaymentQueue.DefaultQueue.AddPayment(SKPayment.CreateFrom(appStoreProductId));
		}

		public void PurchasedTransaction (SKPaymentTransaction transaction)
		{
			// No FinishTransaction call is made here, so the transaction stays in the payment
			// queue until a subscriber finishes it.
			TransactionEnded?.Invoke(transaction);
		}

		public async void RestoreTransaction(SKPaymentTransaction transaction)
		{
			// Subscribers hear of the restore before content is provided. The caller does not wait
			// for ProvideContent, which uses the original transaction's product id.
			TransactionEnded?.Invoke(transaction);
			await ContentProvider.ProvideContent(transaction.OriginalTransaction.Payment.ProductIdentifier);
		}

		// Processing error
		public void FailedTransaction (SKPaymentTransaction transaction)
		{
			// Order: post the error text under "error", finish the transaction as unsuccessful
			// (which posts the failed-transaction notification), then raise TransactionEnded.
			NSNotificationCenter.DefaultCenter.PostNotificationName(InAppPurchaseManagerPurchaseFailedNotification, this, new NSDictionary("error", transaction.Error.LocalizedDescription));
			FinishTransaction(transaction, false);
			TransactionEnded?.Invoke(transaction);
		}

		// Whenever a transaction has finished
		public void FinishTransaction (SKPaymentTransaction transaction, bool wasSuccessful)
		{
			// Finishing removes the transaction from the queue. The notification then carries the
			// transaction under "transaction", the key ITunesBillingService reads.
			SKPaymentQueue.DefaultQueue.FinishTransaction(transaction);
			NSNotificationCenter.DefaultCenter.PostNotificationName(wasSuccessful ? InAppPurchaseManagerTransactionSucceededNotification : InAppPurchaseManagerTransactionFailedNotification, this, new NSDictionary("transaction", transaction));
		}

		public override void RequestFailed (SKRequest request, NSError error)
		{
			// Subscribers to this notification get only the error's description, not the NSError
			// itself.
			NSNotificationCenter.DefaultCenter.PostNotificationName(InAppPurchaseManagerRequestFailedNotification, this, new NSDictionary("error", error.LocalizedDescription));
		}

		// This method should be invoked when the user wants to do a restore
		// By doing so, previous payments are checked
		public void Restore()
		{
			// StoreKit replays past completed transactions to UpdatedTransactions in the Restored
			// state, then calls one of the two restore-finished callbacks.
			SKPaymentQueue.DefaultQueue.RestoreCompletedTransactions();
		}
	}



	public class CustomPaymentObserver : SKPaymentTransactionObserver
	{
		private InAppPurchaseManager theManager;

		public CustomPaymentObserver(InAppPurchaseManager manager)
		{
			theManager = manager;
		}

		/// <summary>
		/// Private delegates behind the explicit event accessors below; each restore outcome
		/// invokes its own delegate.
		/// </summary>
		private EventHandler restoreCompleted;
		private EventHandler restoreFailed;

		public event EventHandler RestoreCompletedTransactionsCompletedEvent
		{
			add
			{
				restoreCompleted += value;
			}
			remove
			{
				restoreCompleted -= value;
			}
		}

		public event EventHandler RestoreCompletedTransactionsFailedWithErrorEvent
		{
			add
			{
				restoreFailed += value;
			}
			remove
			{
				restoreFailed -= value;
			}
		}

		// When we have updated transactions this method gets called
		public override void UpdatedTransactions(SKPaymentQueue queue, SKPaymentTransaction[] transactions)
		{
			foreach (var transaction in transactions)
			{
				// States other than Purchased, Failed and Restored, such as Purchasing or
				// Deferred, are ignored.
				switch (transaction.TransactionState)
				{
					case SKPaymentTransactionState.Purchased:
						theManager.PurchasedTransaction(transaction);
						break;
					case SKPaymentTransactionState.Failed:
						theManager.FailedTransaction(transaction);
						break;
					case SKPaymentTransactionState.Restored:
						theManager.RestoreTransaction(transaction);
						break;
				}
			}
		}

		public override void PaymentQueueRestoreCompletedTransactionsFinished(SKPaymentQueue queue)
		{
			restoreCompleted?.Invoke(this, EventArgs.Empty);
		}

		public override void RestoreCompletedTransactionsFailedWithError(SKPaymentQueue queue, NSError error)
		{
			// The NSError is not forwarded; subscribers learn only that the restore failed.
			restoreFailed?.Invoke(this, EventArgs.Empty);
		}

	}

	public static class InternalProductHandler
	{
		/// <summary>
		/// The keychain key is this prefix plus the product id; for id "abc" it is
		/// "InventoryItemabc".
		/// </summary>
		private const string inventoryItemPrefix = "InventoryItem";

		private static readonly Model model;

		public static void SaveProductToKeychain(string productId)
		{
			// The stored value is always "0"; only the key's presence matters.
			KeychainAccess.SetString(inventoryItemPrefix + productId, "0");
		}

		/// <summary>
		/// Any stored value, including "0", counts as owned; only a missing key gives false.
		/// </summary>
		public static bool HasProduct(string productId) => KeychainAccess.GetString(inventoryItemPrefix + productId) != null;

	}
}
