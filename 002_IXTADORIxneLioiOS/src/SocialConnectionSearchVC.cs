/*
 * A user-search screen with a search box, a hidden "No players found" label, an offline banner and
 * a results table fed from GameState.UserSearchResults. Submitting the search box calls
 * HandleTouchEvent, which alerts when offline and otherwise calls SetDataSource. SetDataSource
 * awaits ClientServices.SearchUsers, stores the result in the shared game state, shows or hides
 * the no-hits label and reloads the table. Reachability changes are observed only while the view
 * is visible, and the banner is shown only while the network is unreachable.
 */
using CoreGraphics;
using System;
using UIKit;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Services;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.iOS.MobileServices;

namespace IXTADOR.IxneLio.iOS
{
	public class SocialConnectionSearchVC : UIViewController
	{
		readonly bool iPad;
		private UIActivityIndicatorView activityIndicator;
		private SearchBox searchBox;
		private UITableView searchResultTableView;
		private UILabel noHitsLabel;
		private bool reload = false;
		private string searchText = "";
		private ImportantMessageBanner connectivityBanner;
		private nfloat statusBarHeight;

		public SocialConnectionSearchVC ()
		{
		}

		/// <summary>
		/// Also handed to SearchTableDataSource, so the table source drives the same navigation-bar
		/// spinner.
		/// </summary>
		public void ActivateIndicator(bool animate)
		{
			if (animate)
				activityIndicator.StartAnimating ();
			else
				activityIndicator.StopAnimating ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			View.BackgroundColor = UIColor.White;
			Title = NavigationItem.Title ?? "Find Users";
			// activityIndicator is assigned through this out parameter, so ActivateIndicator must
			// not run before ViewDidLoad.
			NavigationItem.RightBarButtonItem = NavigationBar.ActivityIndicatorBarButtonItem (out activityIndicator);
			searchBox = new SearchBox (new CGRect (0, 0, View.Frame.Width, 80), this);
			// The search box and the banner both report to HandleTouchEvent. Only a UITextField
			// sender holding text triggers a search.
			searchBox.Search (HandleTouchEvent);
			noHitsLabel = new UILabel (new CGRect (0, 90, View.Frame.Width, 30)) { Text = "No players found", Hidden = true, TextAlignment = UITextAlignment.Center };
			// The banner spans the full width and one sixteenth of the view height; it starts
			// hidden until NetworkChanged reports being offline.
			connectivityBanner = new ImportantMessageBanner (new CGRect (0, 0, View.Frame.Width, View.Frame.Height / 16), HandleTouchEvent) { Hidden = true };
			connectivityBanner.BannerType ((int)IxneLioController.WaitingConnection.Offline);
			View.AddSubviews (searchBox, noHitsLabel, connectivityBanner);
			CreateSearchResultTableView ();
		}

		void CreateSearchResultTableView()
		{
			searchResultTableView = new UITableView (new CGRect (0, 80, View.Frame.Width, View.Frame.Height - 80));
			// The source receives the result object current at creation, while SetDataSource later
			// replaces GameState.UserSearchResults and reloads the table.
			searchResultTableView.Source = new SearchTableDataSource (GameState.UserSearchResults, searchResultTableView, ActivateIndicator, NavigationController);
			View.AddSubview (searchResultTableView);
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear (animated);
			// The handler is added on every appearance and removed in ViewDidDisappear, so it is
			// attached once while visible. The direct call sets the banner for the current state.
			AppDelegate.Reachable.ReachabilityChanged += NetworkChanged;
			NetworkChanged (AppDelegate.Reachable.IsNetworkReachable ());
		}

		/// <summary>
		/// Lists the players whose name holds the text, or says nobody is found.
		/// </summary>
		async void SetDataSource(string text)
		{
			searchText = text;
			// The spinner runs for the whole request and is stopped once a result or the empty
			// fallback is stored.
			ActivateIndicator (true);
			try {
				GameState.UserSearchResults = await ClientServices.SearchUsers (text);
			} catch (System.Net.Http.HttpRequestException) {
				// An HTTP failure becomes an empty result, which reveals the "No players found"
				// label; other exception types are not caught here.
				GameState.UserSearchResults = new UserConnectionsResult { Users = new System.Collections.Generic.List<UserConnectionResult> () };
			}
			ActivateIndicator (false);
			// The label shows only when the result holds zero users.
			noHitsLabel.Hidden = GameState.UserSearchResults.Users.Count > 0;
			searchResultTableView.ReloadData ();
		}

        private void NetworkChanged(bool isOnline)
        {
			connectivityBanner.Hidden = isOnline;
        }

		public override void ViewDidDisappear(bool animated)
		{
			AppDelegate.Reachable.ReachabilityChanged -= NetworkChanged;
			base.ViewDidDisappear (animated);
		}

		/// <summary>
		/// The Search key: without a network it says so instead.
		/// </summary>
		void HandleTouchEvent(object sender, EventArgs e)
		{
			var field = sender as UITextField;
			// Reachability is checked first, so while offline any tap on the search key or the
			// banner shows the alert, even with empty text.
			if (!AppDelegate.Reachable.IsNetworkReachable ())
				new UIAlertView ("Offline", LocalizableText.OFFLINE_ERROR, null, "Ok").Show ();
			else if (field != null && !string.IsNullOrWhiteSpace (field.Text))
				SetDataSource (field.Text.Trim ());
		}
    }
}
