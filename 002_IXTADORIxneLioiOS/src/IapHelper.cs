using System;
using Foundation;
using StoreKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The App Store's information on one product, asked for once.
	/// </summary>
	public class IapHelper : SKProductsRequestDelegate
	{
		readonly string productId;
		SKProductsRequest request;
		Action<SKProduct> fetched;

		public IapHelper (string productId)
		{
			this.productId = productId;
		}

		/// <summary>The store's product, or null until the store has answered for it.</summary>
		public SKProduct Product { get; private set; }

		public SKProductsRequest FetchProductInformation (Action<SKProduct> callback)
		{
			fetched = callback;
			request = new SKProductsRequest (new NSSet (new NSString (productId))) { Delegate = this };
			request.Start ();
			return request;
		}

		public override void ReceivedResponse (SKProductsRequest request, SKProductsResponse response)
		{
			Product = Array.Find (response.Products, p => p.ProductIdentifier == productId);
			if (Product != null)
				SharedService.VideoService.StorePrice = new ITunesPrice { Price = Product.PriceLocale.CurrencySymbol + Product.Price, CountryCode = Product.PriceLocale.CountryCode };
			fetched (Product);
		}
	}
}
