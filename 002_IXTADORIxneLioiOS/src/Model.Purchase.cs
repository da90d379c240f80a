using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Net;
using StoreKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The shop's products, payments through the App Store and the purchases the server keeps, and the keychain.
	/// </summary>
	public partial class Model
	{
		public static InAppPurchaseManager PurchaseManager { get; } = new InAppPurchaseManager();

		public UpgradeVO UpgradeVo { get; } = new UpgradeVO();

		public Task<string> GetStoredUserID() => Task.FromResult(UserId.ToString());

		/// <summary>The server's products, with the App Store's prices.</summary>
		public async Task<IEnumerable<LocalizedProduct>> GetProducts()
		{
			var products = await ServerClient.GetAsync<List<LocalizedProduct>>("products");
			await SharedService.InAppService.Localize(products);
			return products;
		}

		/// <summary>Pays for the product in the App Store and waits for the store's answer.</summary>
		public async Task<PurchaseResult> Purchase(string userId, string productId, bool consumable)
		{
			var answered = new TaskCompletionSource<SKPaymentTransaction>();
			Action<SKPaymentTransaction> ended = t => {
				if (t.Payment.ProductIdentifier == productId)
					answered.TrySetResult(t);
			};
			PurchaseManager.TransactionEnded += ended;
			PurchaseManager.PurchaseProduct(productId);
			var transaction = await answered.Task;
			PurchaseManager.TransactionEnded -= ended;
			return new PurchaseResult { Purchase = new Purchase { ProductIdentifier = productId, TransactionIdentifier = transaction.TransactionIdentifier, Result = transaction.TransactionState == SKPaymentTransactionState.Purchased ? PurchaseResultType.Success : PurchaseResultType.Failed } };
		}

		/// <summary>Records the purchase for the user on the server, which wants a receipt naming the transaction.</summary>
		public async Task FinishPurchase(string userId, string productId, string transactionId, string receipt)
		{
			try {
				await ServerClient.PostAsync<JsonElement>("purchases/finish", new { userId, productId, transactionId, receipt });
			} catch (HttpRequestException) {
				throw new FinishPurchaseFailedException();
			}
		}

		/// <summary>Ends the store's open transactions of a purchase that could not be finished.</summary>
		public Task CompleteTransaction(string productId, string transactionId)
		{
			foreach (var transaction in SKPaymentQueue.DefaultQueue.Transactions.Where(t => t.Payment.ProductIdentifier == productId))
				PurchaseManager.FinishTransaction(transaction, false);
			return Task.CompletedTask;
		}

		/// <summary>The purchases the App Store gives back to this user.</summary>
		public async Task<PurchaseResult> RestorePurchases()
		{
			var result = new PurchaseResult();
			var finished = new TaskCompletionSource<bool>();
			Action<SKPaymentTransaction> restored = t => result.Purchases.Add(new Purchase { ProductIdentifier = t.OriginalTransaction.Payment.ProductIdentifier, TransactionIdentifier = t.TransactionIdentifier });
			EventHandler done = (sender, e) => finished.TrySetResult(true);
			PurchaseManager.TransactionEnded += restored;
			PurchaseManager.theObserver.RestoreCompletedTransactionsCompletedEvent += done;
			PurchaseManager.theObserver.RestoreCompletedTransactionsFailedWithErrorEvent += done;
			PurchaseManager.Restore();
			await finished.Task;
			PurchaseManager.TransactionEnded -= restored;
			PurchaseManager.theObserver.RestoreCompletedTransactionsCompletedEvent -= done;
			PurchaseManager.theObserver.RestoreCompletedTransactionsFailedWithErrorEvent -= done;
			return result;
		}

		public Task<PurchaseResult> GetPurchases(string userId) => ServerClient.GetAsync<PurchaseResult>("purchases/" + userId);

		public Task<ReceiptValidationResult> ValidateReceipt(string userId, string receipt) => ServerClient.PostAsync<ReceiptValidationResult>("purchases/validate", new { userId, receipt });

		public static Task DeletePassword(string key)
		{
			KeychainAccess.DeleteString(key);
			return Task.CompletedTask;
		}

		public static Task<string> RetrievePassword(string key) => Task.FromResult(KeychainAccess.GetString(key));

		public static Task StoreUsername(string key, string value)
		{
			KeychainAccess.SetString(key, value);
			return Task.CompletedTask;
		}
	}

	/// <summary>What the upgrade screen offers.</summary>
	public class UpgradeVO
	{
		public const string Upgrade = "IXTADOR.IxneLio.iAP.Upgrade";

		public string SelectedPid { get; set; } = Upgrade;
	}
}
