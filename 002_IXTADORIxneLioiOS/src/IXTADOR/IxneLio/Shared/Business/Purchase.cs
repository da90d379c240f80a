using System;
using System.Collections.Generic;
using System.Linq;
using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared.Business
{
	public enum PurchaseResultType
	{
		Success,
		Failed,
		AlreadyConsumed
	}

	public enum PurchaseProductRequestStatus
	{
		Success,
		Failed
	}

	/// <summary>Where a purchase was asked for.</summary>
	public class PurchaseProductRequestContext
	{
	}

	/// <summary>A purchase of the store or of the server's records.</summary>
	public class Purchase
	{
		public string ProductIdentifier { get; set; }

		public string TransactionIdentifier { get; set; }

		public string Receipt { get; set; }

		public PurchaseResultType Result { get; set; }

		/// <summary>Buys the app's unlock in the App Store; onComplete runs with its product id and type once it is paid.</summary>
		public static async void PurchaseProduct(Action<string, ProductTypes> onComplete)
		{
			var unlock = (await iOS.Model.Instance.GetProducts()).First(p => p.ProductTypeID == ProductTypes.UNLOCK_APP || p.ProductTypeID == ProductTypes.UNLOCK_APP_PC_BASED);
			if (await InAppPurchaseService.BuyProduct(unlock) == PurchaseProductRequestStatus.Success)
				onComplete(unlock.PID, unlock.ProductTypeID);
		}
	}

	public class PurchaseResult
	{
		public Purchase Purchase { get; set; }

		public List<Purchase> Purchases { get; set; } = new List<Purchase>();
	}

	public class ReceiptValidationResult
	{
		public bool IsSuccess { get; set; }

		public List<Purchase> ValidatedPurchases { get; set; }
	}

	public class FinishPurchaseFailedException : Exception
	{
		public PurchaseProductRequestStatus Status { get; set; } = PurchaseProductRequestStatus.Failed;
	}

	public class ProvideContentFailedException : Exception
	{
		public PurchaseProductRequestStatus Status { get; set; } = PurchaseProductRequestStatus.Failed;
	}

	public class KeyValueNotFoundException : Exception
	{
	}
}
