using System;
using Foundation;
using StoreKit;
using System.Collections.Generic;
using Xamarin.Insights;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Each of the four NSObject fields is the token for one notification observer.
	/// </summary>
	public class ITunesBillingService : IXTADOR.IxneLio.Shared.ViewModels.IInAppBillingService, IDisposable
	{
		private NSObject productsFetchedObserver;
		private NSObject requestFailedObserver;
		private NSObject transactionSucceededObserver;
		private NSObject transactionFailedObserver;

		/// <summary>
		/// Prices start as null, so code that reads them before products are fetched must handle
		/// null.
		/// </summary>
		private Dictionary<string, string> prices = null;
		private Dictionary<string, object> purchases;

		/// <summary>
		/// The body is empty, so disposing this service does not remove its notification observers.
		/// </summary>
		public void Dispose()
		{
		}

		private void ProductsFetched(NSNotification notification)
		{
		}

		private void RequestFailed(NSNotification notification)
		{
		}

		private void TransactionSucceeded(NSNotification notification)
		{
		}

		private void TransactionFailed(NSNotification notification)
		{
		}
	}
}
