/*
 * Settings list with a restore-purchases button in the navigation bar. The table rows come from
 * GlobalOptionsTableDataSource, which also receives RestorePurchases and a callback that records
 * the selected row. On appearing, the screen subscribes to the purchase manager's notifications
 * and restore events. Each of them leads to ShowRestoreDialog, which reports a result only after
 * this screen has started a restore. A language-change notification rebuilds the title, the
 * restore button and the table in the new language.
 */
using System;

using Foundation;
using UIKit;
using GoogleAnalytics;

using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business2;
using CoreGraphics;

namespace IXTADOR.IxneLio.iOS
{
	[Register("GlobalOptionsVC")]
	public class GlobalOptionsVC : UIViewController
	{
        /// <summary>
        /// The last row reported by the data source's selection callback.
        /// </summary>
        private NSIndexPath _currentIndexPath;
        private NSObject _observer;
        Model model;
        private UIActivityIndicatorView _activityIndicator;
        NSObject transactionSucceededObserver, transactionFailedObserver, requestFailedObserver;
        UIBarButtonItem _spinner;
        /// <summary>
        /// True from a restore request until its first reported outcome.
        /// </summary>
        bool _showRestoreDialog;

		public GlobalOptionsVC (IntPtr handle) : base (handle)
		{

		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			EdgesForExtendedLayout = UIRectEdge.None;
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			EdgesForExtendedLayout = UIRectEdge.None;

			// Built anew on each appearance with the navigation controller, the restore action and
			// the selection callback.
			tableView.Source = new GlobalOptionsTableDataSource (NavigationController, RestorePurchases, indexPath => _currentIndexPath = indexPath);
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			EdgesForExtendedLayout = UIRectEdge.None;
			
			// Google analytics
			var tracker = GA.SharedTracker;
			tracker.ScreenName = "Options page";
			tracker.Send(DictionaryBuilder.CreateScreenView().Build());

			UIBarButtonItem rightButton = null;

			// The restore button is built only on iOS 10 or later; earlier systems get no right
			// item.
			if (UIDevice.CurrentDevice.CheckSystemVersion (10, 0)) {
				var restorePurchases = new UIButton ();
				var globalOptionsTextAttr = new UIStringAttributes ();
				globalOptionsTextAttr.Font = (Constants.HelveticaNeueCondMedium ((BusinessInformation.IPAD) ? (float)23 : (float)16));
				restorePurchases.SetAttributedTitle (new NSAttributedString (BusinessInformation.GetTranslationByLanguage ("STRINGS_RESTORE"), globalOptionsTextAttr), UIControlState.Normal);

				restorePurchases.TouchUpInside += (object sender, EventArgs e) => {
					this.RestorePurchases ();
				};

				// Translate the navigation bar
				Title = BusinessInformation.GetTranslationByLanguage ("STRINGS_SETTINGS");
				(NavigationController).NavigationBar.TitleTextAttributes = new UIStringAttributes
				{
					ForegroundColor = UIColor.FromRGB(211, 174, 87),
					Font = Constants.IxnelioSymbolsOther(20f)
				};

				// The frame is fixed at 140 by 20 because the button serves as a bar item's custom
				// view.
				var restorePurchaseBtnFrame = restorePurchases.Frame;
				restorePurchaseBtnFrame.Width = 140;
				restorePurchaseBtnFrame.Height = 20;
				restorePurchases.Frame = restorePurchaseBtnFrame;
				restorePurchases.SetTitleColor(UIColor.Blue, UIControlState.Normal);

				rightButton = new UIBarButtonItem();
				rightButton.Title = "";
				rightButton.Style = UIBarButtonItemStyle.Plain;
				rightButton.CustomView = restorePurchases;
			}

			// An empty left item takes the place of the default back button.
			UIBarButtonItem leftButton = new UIBarButtonItem();
			leftButton.Title = "";
			leftButton.Style = UIBarButtonItemStyle.Plain;

			NavigationItem.RightBarButtonItem = rightButton;
			NavigationItem.LeftBarButtonItem = leftButton;

			// Listen when the restore purchases is completed
			transactionSucceededObserver = NSNotificationCenter.DefaultCenter.AddObserver (InAppPurchaseManager.InAppPurchaseManagerTransactionSucceededNotification, TransactionSucceeded);
			transactionFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver (InAppPurchaseManager.InAppPurchaseManagerTransactionFailedNotification, TransactionFailed);
			requestFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver (InAppPurchaseManager.InAppPurchaseManagerRequestFailedNotification, RequestFailed);
			Model.PurchaseManager.theObserver.RestoreCompletedTransactionsCompletedEvent += HandleRestoreCompletedTransactionsEvent;
			Model.PurchaseManager.theObserver.RestoreCompletedTransactionsFailedWithErrorEvent += HandleRestoreCompletedTransactionsFailedWithErrorEvent;
			
			// The language observer is added once; ViewDidDisappear removes it when the screen
			// leaves the stack.
			if (_observer == null)
				_observer = NSNotificationCenter.DefaultCenter.AddObserver ((NSString)BusinessInformation.LanguageChanged, LanguageChanged);
		}

		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear (animated);
			// Gone from the navigation stack: a language chosen later is no longer this screen's.
			if (NavigationController == null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_observer);
		}

		private void RestorePurchases() {
			// Set before asking the store, so an outcome that arrives at once is still reported.
			_showRestoreDialog = true;
			IxnelioStoreService.restorePurchase ();
		}

		public void HandleRestoreCompletedTransactionsFailedWithErrorEvent (object sender, EventArgs e) {
			ShowRestoreDialog ("STRINGS_RESTORE_FAILED");
		}

		public void HandleRestoreCompletedTransactionsEvent (object sender, EventArgs e) {
			ShowRestoreDialog ("STRINGS_RESTORE_DONE");
		}

		private void TransactionSucceeded(Foundation.NSNotification notification) {
			ShowRestoreDialog ("STRINGS_RESTORE_SUCCEEDED");
		}

		private void TransactionFailed(Foundation.NSNotification notification) {
			ShowRestoreDialog ("STRINGS_RESTORE_FAILED");
		}

		private void RequestFailed(Foundation.NSNotification notification) {
			ShowRestoreDialog ("STRINGS_RESTORE_FAILED");
		}

		/// <summary>
		/// Tells the outcome of a restore this screen asked for, once.
		/// </summary>
		void ShowRestoreDialog (string key) {
			if (!_showRestoreDialog)
				return;
			// A transaction notification and a restore-completed event can both arrive for one
			// restore; clearing the flag first lets only the earliest one show.
			_showRestoreDialog = false;
			Utility.ShowMessageBox (BusinessInformation.GetTranslationByLanguage ("STRINGS_RESTORE"), BusinessInformation.GetTranslationByLanguage (key), this);
		}

		public void LanguageChanged(NSNotification notification)
		{
			// Rebuilds the restore button so its title uses the new language; before iOS 10 there
			// is no right item, and none is made.
			BeginInvokeOnMainThread(() => {
				(NavigationController).NavigationBar.TitleTextAttributes = new UIStringAttributes
				{
					ForegroundColor = UIColor.FromRGB(211, 174, 87),
					Font = Constants.IxnelioSymbolsOther(20f)
				};

				// Translate the navigation bar
				Title = BusinessInformation.GetTranslationByLanguage ("STRINGS_SETTINGS");

				var restorePurchaseCell = NavigationItem.RightBarButtonItem;
				var restorePurchases = new UIButton();
				var globalOptionsTextAttr = new UIStringAttributes();

				globalOptionsTextAttr.Font = (Constants.HelveticaNeueCondMedium((BusinessInformation.IPAD) ? (float)23 : (float)16));

				restorePurchases.SetAttributedTitle(new NSAttributedString(BusinessInformation.GetTranslationByLanguage ("STRINGS_RESTORE"), globalOptionsTextAttr), UIControlState.Normal);

				restorePurchases.TouchUpInside += (object sender, EventArgs e) => {
					this.RestorePurchases();
				};

				restorePurchases.SetTitleColor(UIColor.Blue, UIControlState.Normal);

				// Before iOS 10 the right item is null, so no button is attached and null is
				// assigned back.
				if (restorePurchaseCell != null)
					restorePurchaseCell.CustomView = restorePurchases;
				NavigationItem.RightBarButtonItem = restorePurchaseCell;

				// Reload the list
				tableView.ReloadData();
			});
		}

		private void LoadResources() {	
		}			

		#region -->> Designer generated code

		[Outlet]
		UIKit.UITableView tableView { get; set; }

		void ReleaseDesignerOutlets ()
		{
		}

		#endregion

		private void OK (object sender, EventArgs e)
		{
			this.NavigationController.PopViewController (true);
		}

        void RowSelected(NSIndexPath indexPath)
        {
        }
    }
}
