/*
 * Shows one user's followers and following as two tabs in a scrollable menu pinned to the bottom
 * of the safe area. The right arrow fetches the list for the tab that is not current and pushes an
 * InspectUserFollowersVC with the items. Error text ends the handler with a toast and an error
 * object ends it with an alert. While on screen, the controller listens for network changes and
 * re-attaches a detached connectivity banner when the network returns. RemoveOtherTabFromCache
 * drops the opposite tab's cached view and marks a reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using Masonry;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business2.UserConnections;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class InspectSocialConnectionsVC : UIViewController
	{
		UIActivityIndicatorView activityIndicator;
        ImportantMessageBanner connectivityBanner;
		ScrollableTabMenu scrollableMenu;
		readonly bool iPad;

		string userId { get; set; }
		string name { get; set; }
		bool reload;

		/// <summary>
		/// Keyed by the Tab value cast to int: 0 for Followers and 1 for Following.
		/// </summary>
		Dictionary<int, UserConnectionsTabView> viewCache;
		UserConnectionsTabView userConnectionView;

		/// <summary>
		/// Index of the tab the menu opens on; it is passed straight to ScrollableTabMenu.
		/// </summary>
		int startingTab;

		public InspectSocialConnectionsVC(string userId, string name, int startingTab)
		{
			this.userId = userId;
			this.name = name;
			this.startingTab = startingTab;
		}

		/// <summary>
		/// Marshals to the main thread, so RightArrowTouched can call it after its awaits.
		/// </summary>
		public void ActivateIndicator(bool animate)
		{
			InvokeOnMainThread(() =>
			{
				if (animate)
				{
					activityIndicator.StartAnimating();
				}
				else
				{
					activityIndicator.StopAnimating();
				}
			});
		}

		public override void ViewDidLoad()
		{
			View.BackgroundColor = Colors.Background.LightGray;

			viewCache = new Dictionary<int, UserConnectionsTabView>(2);

			// navigation
			UIBarButtonItem activityIndicatorItem = NavigationBar.ActivityIndicatorItem(out activityIndicator);
			UIBarButtonItem hamburgerMenuItem = NavigationBar.HamburgerMenuItem();

			NavigationItem.RightBarButtonItems = new UIBarButtonItem[]
			{
				hamburgerMenuItem,
				activityIndicatorItem
			};
			NavigationItem.BackBarButtonItem = new UIBarButtonItem(
				NSBundle.MainBundle.LocalizedString("Back", "Back"),
				UIBarButtonItemStyle.Plain, null);

			// The array order is the tab order, so each tab's menu index equals its enum value.
			// RightArrowTouched and the cache keys rely on that.
			Tab[] tabs = { Tab.Followers, Tab.Following };

			// tab menu
			scrollableMenu = new ScrollableTabMenu(View, 48, new System.nfloat(4), startIndex: startingTab)
			{
				OnMenuChanged = OnScrollableMenuChanged
			};

			foreach (var item in tabs)
			{
				// The tab titles are the enum names in upper case.
				scrollableMenu.View.AddTab(item.ToString().ToUpper());
			}

			View.AddSubviews(scrollableMenu.View);
			scrollableMenu.View.MakeConstraints(make =>
			{
				make.Left.And().Right().EqualTo(View);
				make.Bottom.EqualTo(View.SafeAreaLayoutGuide.BottomAnchor);
				make.Height.EqualTo(48);
			});

			userConnectionView = new UserConnectionsTabView(this, userId, name);

			scrollableMenu.RightArrow.TouchUpInside += RightArrowTouched;
			// The indicator starts out stopped; ActivateIndicator turns it on for each arrow
			// request.
			activityIndicator.StopAnimating();
		}
        /// <summary>
        /// Acts only when the network comes back and a banner exists that has no superview. It pins
        /// the banner under the safe area's top at full width, 80 high on iPad and 65 otherwise.
        /// </summary>
        void NetworkChanged(bool isOnline)
        {
            if (isOnline)
            {
                if (connectivityBanner != null && connectivityBanner.Superview == null)
                {
                    View.AddSubviews(connectivityBanner);
                    connectivityBanner.MakeConstraints(make =>
                    {
                        make.Top.EqualTo(View.SafeAreaLayoutGuide.TopAnchor);
                        make.Left.And().Right().EqualTo(View);
                        make.Height.EqualTo((iPad) ? 80 : 65);
                    });
                }
            }
        }
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

            // Paired with the removal in ViewDidDisappear, so network events reach this controller
            // only while it is on screen.
            IReachabilityExtensions.OnNetworkStatusChanged += NetworkChanged;
		}

		public override void ViewDidDisappear(bool animated)
		{
			base.ViewDidDisappear(animated);

            // Removing a handler that was never added leaves the event unchanged.
            if (IReachabilityExtensions.OnNetworkStatusChanged != null)
            {
                IReachabilityExtensions.OnNetworkStatusChanged -= NetworkChanged;
            }
		}

		async void RightArrowTouched(object sender, EventArgs e)
		{
			// On the Followers tab the arrow opens the following list; any other index opens the
			// followers list.
			if (scrollableMenu.View.CurrentIndex == (int)Tab.Followers)
			{
				ActivateIndicator(true);

				var gameStatsService = new Shared.Business2.GameStatsService(Settings.Instance.AccessToken);
				ConnectionsRequestResult result = await gameStatsService.GetFollowing(userId: userId);

				// Error text is checked before the error object, and either one ends the handler.
				// Only a result with neither goes on to the push.
				if (!string.IsNullOrEmpty(result?.ErrorText))
				{
					MWToast.Show(result.ErrorText, superview: View);
					return;
				}
				else if (result?.Error != null)
				{
					UIAlertController errorAlert = UIAlertController.Create("", NetworkService.service.PrintError(result.Error), UIAlertControllerStyle.Alert);
					errorAlert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Cancel, null));
					PresentViewController(errorAlert, true, null);
					return;
				}

				ActivateIndicator(false);

				// A null result passes both error tests and skips the push, so the screen stays as
				// it is.
				if (result != null)
				{
					NavigationController.PushViewController(new InspectUserFollowersVC(result?.Items, userId, name), true);
				}
			}
			else
			{
				ActivateIndicator(true);

				var gameStatsService = new Shared.Business2.GameStatsService(Settings.Instance.AccessToken);
				ConnectionsRequestResult result = await gameStatsService.GetFollowers(userId: userId);

				if (result?.ErrorText != null)
				{
					MWToast.Show(result.ErrorText, superview: View);
					return;
				}
				else if (result?.Error != null)
				{
					UIAlertController errorAlert = UIAlertController.Create("", NetworkService.service.PrintError(result.Error), UIAlertControllerStyle.Alert);
					errorAlert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Cancel, null));
					PresentViewController(errorAlert, true, null);
					return;
				}

				ActivateIndicator(false);

				if (result != null)
				{
					// isFollowing: false marks the pushed screen as the followers list; the other
					// branch leaves that argument at the constructor's default.
					NavigationController.PushViewController(new InspectUserFollowersVC(result.Items, isFollowing: false, userId: userId, name: name), true);
				}
			}
		}

		/// <summary>
		/// Given the table type that changed, removes the other tab's cached view and sets reload.
		/// IS_FOLLOWING drops Followers (key 0); any other type drops Following (key 1).
		/// </summary>
		void RemoveOtherTabFromCache(UserConnectionsTableType excludedTableType)
		{
			reload = true;
			int otherType = (int)(excludedTableType == UserConnectionsTableType.IS_FOLLOWING ? Tab.Followers : Tab.Following);
			if (viewCache.ContainsKey(otherType))
			{
				viewCache.Remove(otherType);
			}
		}

		/// <summary>
		/// The values double as tab indices and cache keys, so their order must match the tabs
		/// array in ViewDidLoad.
		/// </summary>
		enum Tab { Followers, Following }
	}
}
