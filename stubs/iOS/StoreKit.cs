// Stand-in for StoreKit: prices from its own table; every payment fails unless the driver's `pay PRODUCTID` paid for it (once); restore finds nothing; a receipt only once paid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;
using IOSHost;

namespace StoreKit
{
	public class SKRequest : NSObject
	{
		public virtual void Start ()
		{
		}
	}

	public class SKProductsRequestDelegate : NSObject
	{
		public virtual void ReceivedResponse (SKProductsRequest request, SKProductsResponse response)
		{
		}

		public virtual void RequestFailed (SKRequest request, NSError error)
		{
		}
	}

	public class SKProduct : NSObject
	{
		public string ProductIdentifier { get; internal set; }

		public NSDecimalNumber Price { get; internal set; }

		/// <summary>
		/// Always en_US; on iOS it is the locale of the store's country.
		/// </summary>
		public NSLocale PriceLocale { get; } = new NSLocale ("en_US");
	}

	public class SKProductsResponse : NSObject
	{
		public SKProduct[] Products { get; internal set; }

		public string[] InvalidProducts { get; internal set; }
	}

	public class SKProductsRequest : SKRequest
	{
		static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
			{ "IXTADOR.IxneLio.iAP.Upgrade", "4.99" },
			{ "IXTADOR.IxneLio.iAP.UnlockYear", "29.99" },
			{ "IXTADOR.IxneLio.iAP.UnlockMonth", "2.99" },
			{ "IXTADOR.IxneLio.iAP.BeginnerPack3", "2.99" },
			{ "IXTADOR.IxneLio.iAP.Endgames", "1.99" },
			{ "IXTADOR.IxneLio.iAP.GoldenKnight", "0.99" },
			{ "IXTADOR.IxneLio.iAP.SilverRook", "0.99" },
			{ "IXTADOR.IxneLio.iAP.ChessSet", "49.99" },
			{ "IXTADOR.IxneLio.Training.Squats", "1.99" },
			{ "IXTADOR.IxneLio.Training.Lunges", "2.99" },
			{ "IXTADOR.IxneLio.Training.Intervals", "0" },
		};

		readonly string[] ids;

		public SKProductsRequest (NSSet productIdentifiers)
		{
			ids = productIdentifiers.ToArray<NSString> ().Select (id => (string)id).ToArray ();
		}

		public SKProductsRequestDelegate Delegate { get; set; }

		public override void Start ()
		{
			var response = new SKProductsResponse {
				Products = ids.Where (prices.ContainsKey).Select (id => new SKProduct { ProductIdentifier = id, Price = new NSDecimalNumber (prices[id]) }).ToArray (),
				InvalidProducts = ids.Where (id => !prices.ContainsKey (id)).ToArray (),
			};
			// RequestFailed is never called; a product missing from the table only shows up in
			// InvalidProducts.
			MainLoop.Post (() => Delegate?.ReceivedResponse (this, response));
		}
	}

	public class SKPayment : NSObject
	{
		public string ProductIdentifier { get; private set; }

		public static SKPayment CreateFrom (string identifier) => new SKPayment { ProductIdentifier = identifier };
	}

	public enum SKPaymentTransactionState : long
	{
		Purchasing,
		Purchased,
		Failed,
		Restored,
	}

	public class SKPaymentTransaction : NSObject
	{
		public SKPayment Payment { get; internal set; }

		public SKPaymentTransactionState TransactionState { get; internal set; }

		public string TransactionIdentifier { get; internal set; }

		public NSError Error { get; internal set; }

		/// <summary>
		/// Always null, since restore never yields transactions; on iOS a restored transaction
		/// carries its original.
		/// </summary>
		public SKPaymentTransaction OriginalTransaction => null;
	}

	public class SKPaymentTransactionObserver : NSObject
	{
		public virtual void UpdatedTransactions (SKPaymentQueue queue, SKPaymentTransaction[] transactions)
		{
		}

		public virtual void PaymentQueueRestoreCompletedTransactionsFinished (SKPaymentQueue queue)
		{
		}

		public virtual void RestoreCompletedTransactionsFailedWithError (SKPaymentQueue queue, NSError error)
		{
		}
	}

	public class SKPaymentQueue : NSObject
	{
		static readonly HashSet<string> paid = new HashSet<string> ();
		readonly List<SKPaymentTransactionObserver> observers = new List<SKPaymentTransactionObserver> ();
		readonly List<SKPaymentTransaction> transactions = new List<SKPaymentTransaction> ();

		public static SKPaymentQueue DefaultQueue { get; } = new SKPaymentQueue ();

		public static bool CanMakePayments => true;

		/// <summary>
		/// The driver's `pay PRODUCTID`: the next payment for that product goes through.
		/// </summary>
		internal static void Pay (string productId)
		{
			lock (paid)
				paid.Add (productId);
		}

		internal static string ReceiptPath => Path.Combine (AppContainer.Root, "receipt");

		public SKPaymentTransaction[] Transactions => transactions.ToArray ();

		public void AddTransactionObserver (SKPaymentTransactionObserver observer) => observers.Add (observer);

		public void RemoveTransactionObserver (SKPaymentTransactionObserver observer) => observers.Remove (observer);

		/// <summary>
		/// A transaction goes straight to Purchased or Failed; iOS first reports it as Purchasing.
		/// </summary>
		public void AddPayment (SKPayment payment)
		{
			bool ok;
			lock (paid)
				ok = paid.Remove (payment.ProductIdentifier);
			var transaction = new SKPaymentTransaction {
				Payment = payment,
				TransactionState = ok ? SKPaymentTransactionState.Purchased : SKPaymentTransactionState.Failed,
				TransactionIdentifier = ok ? Guid.NewGuid ().ToString ("N") : null,
				Error = ok ? null : new NSError (new NSString ("SKErrorDomain"), 2),
			};
			if (ok)
				File.AppendAllText (ReceiptPath, payment.ProductIdentifier + " " + transaction.TransactionIdentifier + "\n");
			transactions.Add (transaction);
			MainLoop.Post (() => {
				foreach (var o in observers.ToArray ())
					o.UpdatedTransactions (this, new[] { transaction });
			});
		}

		public void FinishTransaction (SKPaymentTransaction transaction) => transactions.Remove (transaction);

		public void RestoreCompletedTransactions ()
		{
			// Reports the restore as finished without reporting any restored transaction.
			MainLoop.Post (() => {
				foreach (var o in observers.ToArray ())
					o.PaymentQueueRestoreCompletedTransactionsFinished (this);
			});
		}
	}
}
