/*
 * Keeps the shop's catalogue as four lists, picked by tab index and filled by LoadProductsAsync
 * once ProductHandler has set the store up. Ownership is read from and saved to
 * InternalProductHandler by product id. AddAProduct places product tiles in a grid inside a scroll
 * view, moving a cursor that the caller passes by ref from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Services;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The shop's products by tab, what the user owns, and the tiles of the products.
	/// </summary>
	public partial class ShopProducts
	{
		/// <summary>
		/// Built once, when the type is first used, from the main screen's width at that moment.
		/// </summary>
		public static ShopProducts SharedInstance { get; } = new ShopProducts(null, UIScreen.MainScreen.Bounds.Width, 10, null, null);

		/// <summary>
		/// The lists start empty, so getTab works before loading; each load replaces them.
		/// </summary>
		public List<LocalizedProduct> VideoProducts { get; private set; } = new List<LocalizedProduct>();

		public List<LocalizedProduct> ValuablesProducts { get; private set; } = new List<LocalizedProduct>();

		public List<LocalizedProduct> UpgradeProducts { get; private set; } = new List<LocalizedProduct>();

		public List<LocalizedProduct> MerchandiseProducts { get; private set; } = new List<LocalizedProduct>();

		public int ManaBalance => Model.Instance.ProgressPoints;

		public bool IsPhone => !Utils.IPad;

		public UIView PresentationView { get; set; }

		public async Task LoadProductsAsync()
		{
			await ProductHandler.InitializeProducts();
			var products = Utils.GetLocalizedProducts();
			// The filters are independent, so a product that matches two of them appears in both
			// lists.
			VideoProducts = products.Where(p => p.IsVideoProduct).ToList();
			ValuablesProducts = products.Where(p => p.Category == ProductCategory.Valuables).ToList();
			UpgradeProducts = products.Where(p => p.IsUpgradeProduct).ToList();
			MerchandiseProducts = products.Where(p => p.Category == ProductCategory.Merchandise).ToList();
		}

		/// <summary>The products of a tab: 0 upgrades, 1 valuables, 2 videos, 3 merchandise.</summary>
		public List<LocalizedProduct> getTab(int tab) => new[] { UpgradeProducts, ValuablesProducts, VideoProducts, MerchandiseProducts }[tab];

		public bool IsPurchased(LocalizedProduct product) => InternalProductHandler.HasProduct(product.Pid);

		public void AddOwnedProduct(BaseProduct product) => InternalProductHandler.SaveProductToKeychain(product.Product.Pid);

		public static int UpgradePrice(string productId) => AppContext.UpgradeProducts.Price(productId);

		public void GAAppUpgradeEvent(string title) => GATracker.RegisterEvent("App Upgrade", GAActions.Purchase, title);

		/// <summary>One tile, then x and y move on to the next place in the grid.</summary>
		private void AddAProduct(int tab, UIScrollView scrollView, LocalizedProduct product, bool hasBanner, ref int colorIndex, ref nfloat x, ref nfloat y)
		{
			// A width of 320, spacing of 10 and 3 columns give tiles (320 - 20) / 3 = 100 wide.
			var tileWidth = (viewWidth - spacing * (numberOfColumns - 1)) / numberOfColumns;
			scrollView.AddSubview(new ProductView(product, p => ProductSelected(p), "SHOP_GET_TEXT") { Frame = new CGRect(x, y, tileWidth, viewHeight) });
			colorIndex++;
			x += tileWidth + spacing;
			// colorIndex counts tiles across calls. With 3 columns, every third tile sends x back
			// to margin and moves y down by one tile height plus spacing.
			if (colorIndex % numberOfColumns == 0)
			{
				x = margin;
				y += viewHeight + spacing;
			}
		}
	}

	public static partial class ProductHandler
	{
		public static LocalizedProduct PromotedVideoForProduct { get; set; }
	}

	/// <summary>The prices of the upgrades, as whole numbers.</summary>
	public static class AppContext
	{
		public static UpgradePrices UpgradeProducts { get; } = new UpgradePrices();
	}

	public class UpgradePrices
	{
		private readonly Dictionary<string, int> prices = new Dictionary<string, int>();

		public void AddPrice(string productId, int price) => prices[productId] = price;

		/// <summary>
		/// Unknown ids are priced at 0, and a repeated AddPrice overwrites the earlier price.
		/// </summary>
		public int Price(string productId) => prices.TryGetValue(productId, out var price) ? price : 0;
	}

	public class ContentCell : UIView
	{
	}

	public static class SocialTabView
	{
		public static readonly nfloat SmallFontSize = 14;
		public static readonly nfloat MediumFontSize = 18;
	}
}
