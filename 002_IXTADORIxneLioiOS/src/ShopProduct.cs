/*
 * Drives buying a shop product and loading product images. AskToBuy builds a purchase action that
 * awaits the in-app billing service. On a completed purchase it runs the callbacks, reports the
 * sale to both trackers, records a category event, and moves products with chess metadata on to
 * the celebration flow in AskToBuyBrainPower. The image helpers refresh a cache file from the
 * network and pass the decoded image to a setter.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using Google.Analytics;
using System.Net.Http;
using IXTADOR.IxneLio.Shared.Services;
using MPMonoTouch;
using System.IO;
using IXTADOR.IxneLio.Shared.Services.InAppBilling;

namespace IXTADOR.IxneLio.iOS
{
	public class ShopProduct
	{
		/// <summary>A banner of the shop; its image is the one named as the address's file.</summary>
		public ShopProduct(ShopProducts shopProducts, string title, string imageUrl, Action onSelected)
		{
			Image = UIImage.FromBundle(imageUrl.ExtractFilename());
		}

		public UIImage Image { get; }

		public static void showUpgradesConfirmView(int price)
		{
			new UIAlertView(Helper.loc("SHOP_UPGRADES_TEXT"), price.ToString(), null, Helper.loc("BUTTON_OK")).Show();
		}

		public static void AskToBuy(LocalizedProduct product, Action onCompletion = null, Action showIndicator = null, Action hideIndicator = null, Action<string, ProductTypes> onPurchaseCompleted = null, string gaLocation = "Shop", UIView view = null, UINavigationController navigation = null, bool forceToRoot = true)
		{
			// As an async lambda stored in an Action, this runs as async void, so whoever invokes
			// it returns before the purchase finishes.
			Action purchase = async () => 
			{
				var result = await SharedService.InAppService.PurchaseProduct(product.Id);

				// A result other than Completed or Failed invokes no callback, so onCompletion
				// does not run for it.
				if (result == PurchaseTransactionResult.Completed)
				{
					onCompletion?.Invoke();

					GAdWordsTracker.InAppPurchase(product.Price);
					// The clean ID goes to analytics and the category lookup, while the raw
					// product.Id goes to billing and is the metadata key.
					var cleanProductId = ProductId.GetCleanProductId(product.Id);
					GATracker.RegisterPurchase(cleanProductId, gaLocation, product.Price, null, null, product.CurrencyCode);

					// Any exception from the metadata lookup, onPurchaseCompleted or the event
					// calls is caught here, so the brain-power check below still runs.
					try
					{
						var metaData = SharedService.CategoryManager.GetMetaData(ProductId.GetCategory(cleanProductId), product.Id);
						onPurchaseCompleted?.Invoke(product.Title, metaData.ProductType);
						// Physical products and valuables are reported as BuyPhysicalProduct;
						// every other category counts as a video purchase.
						if (new [] { ProductCategory.PhysicalProducts, ProductCategory.Valuables }.Contains(metaData.Category))
							GATracker.RegisterEvent(GACategories.BuyPhysicalProduct, GAActions.Purchase, cleanProductId);
						else
							GATracker.RegisterEvent(GACategories.BuyVideo, GAActions.Purchase, cleanProductId);
					}
					catch
					{
					}

					var chessMetaData = product.GetCategoryMetaData<IXTADOR.IxneLio.Shared.Model.BrainPowerMetaData>(ProductCategory.Chess);
					if (chessMetaData != null)
						AskToBuyBrainPower(product, navigation, view, forceToRoot);
				}
				else if (result == PurchaseTransactionResult.Failed)
				{
					onCompletion?.Invoke();
				}
			};

			// A brain-power product bought while a CelebrationViewController is visible is
			// purchased at once, with no confirmation alert. view must be given for such IDs,
			// because it is dereferenced here.
			if (product.Id.StartsWith(AppConstants.IAP_BRAIN_POWER_PURCHASE_ID))
			{
				var celebrationVC = view.GetVisibleViewController() as CelebrationViewController;
				if (celebrationVC != null)
				{
					purchase();
					return;
				}
			}

			showIndicator?.Invoke();
			// The raw price string is appended to the button title, for example "Buy 4.99", and
			// purchase is handed to the alert.
			AlertView.Show(product.Title, "", "Cancel", "Buy " + product.Price, purchase);
			// hideIndicator is invoked as soon as AlertView.Show returns.
			hideIndicator?.Invoke();
		}

		private static void AskToBuyBrainPower(LocalizedProduct product, UINavigationController navigation, UIView view, bool force = true)
		{
			// If a celebration screen is already visible, the new one waits for that screen's
			// FireworksOver event; otherwise it is pushed immediately.
			var visibleViewController = view.GetVisibleViewController() as CelebrationViewController;
			Action action = () => {
				var celebrationView = new CelebrationView(view.Bounds, product.CurrencySymbol + product.Price);
				// ZPosition 100 draws this view's layer above sibling layers that have lower z
				// positions.
				celebrationView.Layer.ZPosition = 100;
				var celebrationVC = new CelebrationViewController(celebrationView);
				navigation.SetNavigationBarHidden(true, true);
				navigation.InvokeOnMainThread(() => {
					navigation.PushViewController(celebrationVC, true);
				});

				decimal price;
				// TryParse uses the current culture and leaves price at 0 on failure. So "4.99"
				// adds 4.99 experience, but a price string with a currency sign adds 0.
				decimal.TryParse(product.Price, out price);
				PublicProfileVO.AddExperience((float)decimal.ToDouble(price));
			};
			if (visibleViewController != null)
				visibleViewController.FireworksOver += (_, __) => action();
			else
				action();
		}

		public static void TrackPurchase(string productId, string productName)
		{
		}

		public static void SetButtonImage(string imageUrl, UIButton button)
		{
			// The cache name depends only on CACHE_PRODUCT_IMAGES and the URL's file name, so two
			// URLs ending in the same file name share one cache file.
			var filename = AppConstants.CACHE_PRODUCT_IMAGES.AppendExtension(imageUrl.ExtractFilename());
			LoadImageAsync(imageUrl, filename, image => button.SetBackgroundImage(image, UIControlState.Normal));
		}

		public static void SetImageViewImage(string imageUrl, UIImageView view)
		{
			var filename = AppConstants.CACHE_PRODUCT_IMAGES.AppendExtension(imageUrl.ExtractFilename());
			LoadImageAsync(imageUrl, filename, image => view.Image = image);
		}

		/// <summary>
		/// Every call downloads the image again and overwrites the cached file before reading it
		/// back; when the download fails, the file cached before is read. A file that is missing or
		/// cannot be decoded yields an empty UIImage rather than null.
		/// </summary>
		public static async void LoadImageAsync(string imageUrl, string filename, Action<UIImage> setImage)
		{
			try
			{
				var client = new HttpClient();
				var imageBytes = await client.GetByteArrayAsync(imageUrl);

				await SharedService.Filesystem.WriteAllBytesAsync(filename, imageBytes);
			}
			catch (HttpRequestException)
			{
			}

			var image = UIImage.FromFile(SharedService.Filesystem.File(filename)) ?? new UIImage();
			setImage(image);
		}
	}
}
