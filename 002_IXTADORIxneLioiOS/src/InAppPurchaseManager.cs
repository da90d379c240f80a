using System;
using System.Collections.Generic;
using Foundation;
using StoreKit;

namespace IXTADOR.IxneLio.iOS
{
	public class InAppPurchaseManager : SKProductsRequestDelegate
	{
		/// <summary>
		/// This notification name is null while the others are real strings, so it cannot be posted
		/// or observed as it stands.
		/// </summary>
		public static NSString InAppPurchaseManagerProductsFetchedNotification = null;
		public static NSString InAppPurchaseManagerTransactionFailedNotification = new NSString("InAppPurchaseManagerTransactionFailedNotification");
		public static NSString InAppPurchaseManagerTransactionSucceededNotification = new NSString("InAppPurchaseManagerTransactionSucceededNotification");
		public static NSString InAppPurchaseManagerRequestFailedNotification = new NSString("InAppPurchaseManagerRequestFailedNotification");
		public static NSString InAppPurchaseManagerPurchaseFailedNotification = new NSString("InAppPurchaseManagerPurchaseFailedNotification");
		/// <summary>
		/// The products request is kept in a field, which holds a reference to it while the store
		/// answers.
		/// </summary>
		SKProductsRequest productsRequest;
		/// <summary>
		/// The observer is public, so other code can replace it at any time.
		/// </summary>
		public CustomPaymentObserver theObserver;

		public InAppPurchaseManager ()
		{

		}

		/// <summary>
		/// Done has a private getter, so only this class can invoke the callback that callers set.
		/// </summary>
		public static Action Done{ 
			private get; 
			set; 
		}

		public void RemoveTransactionObserver ()
		{

		}

		// Request list of all products available to the user
		public void RequestProductData (List<string> productIds)
		{
		}

		// Receive response to request for a list of info on all products available
		public override void ReceivedResponse (SKProductsRequest request, SKProductsResponse response)
		{

		}

		// Call this method to initiate actually buying something
		public void PurchaseProduct (string appStoreProductId)
		{
			
		}

		/// <summary>
		/// This method is async void, so a caller cannot await it and its exceptions are not
		/// returned to the caller.
		/// </summary>
		public async void RestoreTransaction(SKPaymentTransaction transaction)
		{

		}

		// Processing error
		public void FailedTransaction (SKPaymentTransaction transaction)
		{
			
		}

		// Whenever a transaction has finished
		public void FinishTransaction (SKPaymentTransaction transaction, bool wasSuccessful)
		{

		}

		/// <summary>
		/// The store calls this when a products request fails.
		/// </summary>
		public override void RequestFailed (SKRequest request, NSError error)
		{
			
		}

		// This method should be invoked when the user wants to do a restore
		// By doing so, previous payments are checked
		public void Restore()
		{
		}
	}



	public class CustomPaymentObserver : SKPaymentTransactionObserver
	{
		private InAppPurchaseManager theManager;

		public CustomPaymentObserver(InAppPurchaseManager manager)
		{
		}

		/// <summary>
		/// The add and remove accessors are empty, so subscribers are dropped and this event never
		/// reaches them.
		/// </summary>
		public event EventHandler RestoreCompletedTransactionsCompletedEvent
		{
			add
			{
			}
			remove
			{
			}
		}

		/// <summary>
		/// The add and remove accessors are empty, so handlers attached here are never called.
		/// </summary>
		public event EventHandler RestoreCompletedTransactionsFailedWithErrorEvent
		{
			add
			{
			}
			remove
			{
			}
		}

		// When we have updated transactions this method gets called
		public override void UpdatedTransactions(SKPaymentQueue queue, SKPaymentTransaction[] transactions)
		{

		}

		/// <summary>
		/// The payment queue calls this once it has sent back every restored transaction.
		/// </summary>
		public override void PaymentQueueRestoreCompletedTransactionsFinished(SKPaymentQueue queue)
		{
			
		}

		/// <summary>
		/// The payment queue calls this when a restore stops with an error.
		/// </summary>
		public override void RestoreCompletedTransactionsFailedWithError(SKPaymentQueue queue, NSError error)
		{
			
		}

	}

	/// <summary>
	/// Each product is stored under the prefix plus its id. For example, id "abc" becomes key
	/// "InventoryItemabc".
	/// </summary>
	public static class InternalProductHandler
	{
		private const string inventoryItemPrefix = "InventoryItem";

		private static readonly Model model;

		public static void SaveProductToKeychain(string productId)
		{
			// The stored value is always "0", so what the code reads back is whether the key
			// exists.
			KeychainHandler.SaveValueByKey(inventoryItemPrefix + productId, "0");
		}

	}
}
