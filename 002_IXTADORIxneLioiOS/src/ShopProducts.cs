/*
 * Lays out shop product tiles in a scroll view and handles a chosen product. The constructor picks
 * phone or pad metrics (two or four columns, spacing, and a tile height derived from the usable
 * width). AddProducts feeds those metrics to AddAProduct, which advances x, y and a colour counter
 * shared by reference. ProductSelected hands the product ID a purchase action and a tab-selection
 * action for the parent ScrollableTabMenu.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UIKit;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.ViewModels;
using IXTADOR.IxneLio.Shared.Services;

namespace IXTADOR.IxneLio.iOS
{
	public partial class ShopProducts
	{
		public static int ShopTabUpgrades;
		public static int ShopTabVideos;
		public static int ShopTabValuables = 0;

		private UINavigationController navigationController;
		private nfloat screenWidth, margin;
		private nfloat spacing, viewWidth, topMargin, viewHeight, promoBannerHeight, productMargin, labelMargin, priceMargin, fontSize, bottomMargin, checkmarkSize, priceIndicatorMarginY;
		private readonly Model model;
		private int numberOfColumns;

		public ShopProducts(UINavigationController navigationController, nfloat screenWidth, nfloat margin, EventHandler touchImageButton, EventHandler touchPriceButton)
		{
			this.navigationController = navigationController;
			this.screenWidth = screenWidth;
			this.margin = margin;

			if (IsPhone)
			{
				numberOfColumns = 2;
				spacing = 18;
				// Example: a 375-point screen with 16-point margins gives viewWidth 343 and
				// viewHeight 343 × 0.98 / 2 ≈ 168.1. The promo banner is then half of that, about
				// 84.
				viewWidth = screenWidth - (2 * margin);

				topMargin = 10;
				viewHeight = viewWidth * 0.98f/2;
				promoBannerHeight = viewHeight * 0.5f;
				productMargin = 8;
				labelMargin = topMargin * 1.5f;
				priceMargin = topMargin * .8f;
				fontSize = SocialTabView.SmallFontSize;
				checkmarkSize = 20;
				priceIndicatorMarginY = 33;
			}
			else
			{
				numberOfColumns = 4;

				spacing = 60;
				viewWidth = screenWidth - (2 * margin);

				topMargin = 30;
				// The pad divides by 4 to match its four columns. Example: a 768-point screen with
				// 40-point margins gives viewWidth 688 and viewHeight ≈ 168.6.
				viewHeight = viewWidth * 0.98f/4;
				promoBannerHeight = viewHeight * 0.5f;
				productMargin = 20;
				labelMargin = topMargin * 2.5f;
				priceMargin = topMargin * .9f;
				fontSize = SocialTabView.MediumFontSize;
				checkmarkSize = 40;
				priceIndicatorMarginY = 66;
			}

			model = Model.Instance;
		}

		public void AddProducts(UIScrollView scrollView, List<LocalizedProduct> products, int tab, bool hasBanner = true, float detailViewHeight = 0)
		{
			// bottomMargin is reset for every layout, and the content height below adds it after
			// the last row.
			bottomMargin = 0;

			var colorIndex = 0;
			var x = margin;
			// Without a banner the first row starts at topMargin - 1, so 9 on a phone and 29 on a
			// pad.
			var y = hasBanner ? 0 : topMargin - 1;

			foreach(var product in products)
			{
				// x, y and colorIndex are passed by reference, so each tile continues from where
				// the previous one left off.
				AddAProduct(tab, scrollView, product, hasBanner, ref colorIndex, ref x, ref y);
			}
			// Content height is the final y plus bottomMargin plus any detail view height; the
			// width is the screen width.
			scrollView.ContentSize = new CGSize(screenWidth, y + bottomMargin + detailViewHeight);
		}

		public void ProductSelected(LocalizedProduct product, string viewName = "Shop")
		{
			// PresentationView must be a ScrollableTabMenu, or parent is null and the
			// tab-selection action below throws.
			var parent = PresentationView as ScrollableTabMenu;

			Action purchase = () => {
				if (UIApplication.SharedApplication.NetworkActivityIndicatorVisible && navigationController.PresentedViewController == null)
					UIApplication.SharedApplication.NetworkActivityIndicatorVisible = false;

				// The first run of digits becomes the recorded price, so "4.99" records 4. A price
				// with no digits makes int.Parse("") throw FormatException.
				AppContext.UpgradeProducts.AddPrice(product.Id, int.Parse(Regex.Match(product.Price, @"\d+").Value));
					var upgradePrice = ShopProducts.UpgradePrice(product.Id);
					// A positive upgrade price shows the upgrades dialog. Zero or less reports the
					// upgrade to analytics and asks the user to restart.
					if (upgradePrice > 0)
						ShopProduct.showUpgradesConfirmView(upgradePrice);
					else {
						GAAppUpgradeEvent(product.Title);
						navigationController.ShowAlertWithMessage("Thank you for your purchase!", "Please restart your app for the Achievements to reappear.");
					}
					// AskToBuy runs after either branch, with forceToRoot false, so the
					// celebration push is not forced.
					ShopProduct.AskToBuy(product, gaLocation: viewName, view: navigationController.View, navigation: navigationController, forceToRoot: false);
			};
			// The second action walks a fixed chain of nested subviews to find this cell's index
			// and selects that tab. A null Subviews link gives tab 0, and a cell that is not found
			// gives IndexOf's -1.
			product.Id.PurchaseOrViewAchievements(navigationController, purchase, () => parent.TabSelected(parent.Subviews?[0].Subviews?[0].Subviews?[0].Subviews?[1].Subviews.IndexOf(parent.Superview.Superview as ContentCell) ?? 0), null, null);
		}

		public void RemoveSubviews(UIScrollView scrollView)
		{
			foreach (var subView in scrollView.Subviews)
				subView.RemoveFromSuperview();
			// After clearing the scroll view, a TouchUpInside is replayed on the UIButton that
			// PresentationView returns.
			var button = scrollView.PresentationView(typeName: "UIButton");
			button.SendActionForControlEvents(UIControlEvent.TouchUpInside);
		}
	}
}
