/*
 * Runs the upgrade purchase screen: it shows the title and the price of the selected product,
 * starts a purchase from the buy button, and reacts to store notifications. ViewDidLoad registers
 * observers for product fetch, product request failure and transaction success or failure; each
 * handler refreshes the labels or the button and stops the spinner. The spinner is created once
 * but added to the overlay on every appearance and removed when the view disappears.
 */
namespace IXTADOR.IxneLio.iOS
{
	using CoreGraphics;
	using Foundation;
	using IXTADOR.IxneLio.Shared.Business;
	using IXTADOR.IxneLio.Shared.Controller;
	using System;
	using System.Drawing;
	using System.Linq;
	using UIKit;

	[Register("UpgradeVC")]
	public partial class UpgradeVC : UIViewController
	{
		private Model model;
		private UIActivityIndicatorView activityIndicator;
		private NSObject productsFetchedObserver;
		private NSObject requestFailedObserver;
		private NSObject transactionSucceededObserver;
		private NSObject transactionFailedObserver;

		public UpgradeVC(IntPtr handle) : base(handle)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			model = Model.Instance;
			this.NavigationController.NavigationBar.SetBackgroundImage(null, UIBarMetrics.Default);

			activityIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.WhiteLarge);
			activityIndicator.HidesWhenStopped = true;

			// Created stopped; startLoading is what starts it.
			activityIndicator.StopAnimating();

			UpdateLabels();

			// The observer tokens are kept in fields; the callbacks run on whatever thread posts
			// the notification.
			productsFetchedObserver = NSNotificationCenter.DefaultCenter.AddObserver(UpgradeVM.AppProductsFetched, ProductsFetched);
			requestFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver(UpgradeVM.AppProductsRequestFailed, RequestFailed);
			transactionSucceededObserver = NSNotificationCenter.DefaultCenter.AddObserver(Utils.StoreKitTransactionSucceeded, TransactionSucceeded);
			transactionFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver(Utils.StoreKitTransactionFailed, TransactionFailed);
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			activityIndicator.Center = new CGPoint(this.View.Bounds.Size.Width / 2, this.View.Bounds.Size.Height / 2);

			this.OverlayView.AddSubview(activityIndicator);

			UpdateUI();
		}

		public override void ViewWillDisappear(bool animated)
		{
			activityIndicator.StopAnimating();
			activityIndicator.RemoveFromSuperview();

			base.ViewWillDisappear(animated);
		}

		/// <summary>
		/// Exported so it can be invoked by the selector name startLoading.
		/// </summary>
		[Export("startLoading")]
		private void startLoading()
		{
			activityIndicator.StartAnimating();
		}

		private void ProductsFetched(NSNotification notification)
		{
			// Marshalled to the main thread because UpdateUI touches UIKit controls.
			InvokeOnMainThread(UpdateUI);
		}

		private void RequestFailed(NSNotification notification)
		{
			InvokeOnMainThread(() =>
			{
				// After a failed product request, the overlay and each button directly inside it
				// stop taking touches; nothing here turns them back on.
				this.OverlayView.UserInteractionEnabled = false;
				foreach (UIView subView in this.OverlayView.Subviews)
				{
					var button = subView as UIButton;
					if (button != null)
					{
						button.UserInteractionEnabled = false;
					}
				}
			});
		}

		[Action("onClickBuy:")]
		private async void onClickBuy(NSObject sender)
		{
			// Only starts the purchase; the outcome arrives through the transaction notifications
			// observed in ViewDidLoad.
			await Global.controllerCenter.Buy(model.UpgradeVo.SelectedPid);
		}

		private void TransactionSucceeded(NSNotification notification)
		{
			// The title is refreshed on success only, since it depends on the upgraded state.
			UpdateLabels();
			UpdateUI();
			StopActivityIndicator();
		}

		private void TransactionFailed(NSNotification notification)
		{
			UpdateUI();
			StopActivityIndicator();
		}

		private void UpdateLabels()
		{
			lblTitle.Text = GameStrings.Get(Utils.IsUpgraded() ? "UPGRADE_DONE" : "UPGRADE_TITLE");
		}

		private void UpdateUI()
		{
			// If no localized product matches the selected id, the price label is set to null.
			lblPrice.Text = Utils.GetLocalizedProducts().FirstOrDefault(p => p.Pid == model.UpgradeVo.SelectedPid)?.Price;
			// Disabled once upgraded, so the upgrade cannot be bought again from here.
			btnBuy.Enabled = !Utils.IsUpgraded();
		}

		private void StopActivityIndicator()
		{
			activityIndicator.StopAnimating();
		}

		private void loadResources()
		{
			if (Global.AppSetup.IS_IPAD)
			{
				this.lblText.Text = GameStrings.Get("BOARD_STORE_TOOLTIP_STANDARD_2");
			}
			else
			{
				this.lblText.Text = GameStrings.Get("BOARD_STORE_TOOLTIP_IPHONE_2");
			}
		}

		[Outlet]
		UIButton btnBuy { get; set; }

		[Outlet]
		NSLayoutConstraint constraintButtonHeight { get; set; }

		[Outlet]
		UILabel lblPointsInfo { get; set; }

		[Outlet]
		UILabel lblPrice { get; set; }

		[Outlet]
		UILabel lblText { get; set; }

		[Outlet]
		UILabel lblTitle { get; set; }

		/// <summary>
		/// Disposes each designer outlet and clears it, skipping those already null.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (btnBuy != null)
			{
				btnBuy.Dispose();
				btnBuy = null;
			}
			if (constraintButtonHeight != null)
			{
				constraintButtonHeight.Dispose();
				constraintButtonHeight = null;
			}
			if (lblPointsInfo != null)
			{
				lblPointsInfo.Dispose();
				lblPointsInfo = null;
			}
			if (lblPrice != null)
			{
				lblPrice.Dispose();
				lblPrice = null;
			}
			if (lblText != null)
			{
				lblText.Dispose();
				lblText = null;
			}
			if (lblTitle != null)
			{
				lblTitle.Dispose();
				lblTitle = null;
			}
		}
	}
}
