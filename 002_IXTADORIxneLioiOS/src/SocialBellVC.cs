/*
 * Lists bell notifications in a plain table that fills the view. They are fetched once in
 * ViewDidLoad with the stored access token and handed to a BellNotificationHandler, which fills
 * the table. While on screen, the controller re-attaches a detached connectivity banner when the
 * network returns. InvitationsButtonTouched builds a dimmed overlay with a rounded card for a
 * pending-invites web page. The card and close button join the overlay only when the web view's
 * navigation delegate calls block, and a spinner shows until then.
 */
using System;
using System.Threading.Tasks;
using Foundation;
using Masonry;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.BellNotificationData;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business2.WebRequests;
using UIKit;
using WebKit;

namespace IXTADOR.IxneLio.iOS
{
    [Register("SocialBellVC")]
    public class SocialBellVC : UIViewController
    {
        private readonly bool iPad;

        UIActivityIndicatorView activityIndicator;
        ImportantMessageBanner connectivityBanner;
        UITableView notificationsTable;

        bool reload;

        public SocialBellVC()
        {
        }

        /// <summary>
        /// The IntPtr constructor lets the native runtime create the managed object, as when it is
        /// loaded under the registered name.
        /// </summary>
        public SocialBellVC(IntPtr handle) : base(handle)
        {
        }

        public override void ViewDidLoad()
        {
            View.BackgroundColor = Colors.Background.LightGray;
            Title = "Notifications";
            // Sized from View.Bounds when the view loads, with no constraints afterwards.
            notificationsTable = new UITableView(View.Bounds, UITableViewStyle.Plain);
            View.AddSubview(notificationsTable);

            // NOTE - activity indicator
            UIBarButtonItem barButton = NavigationBar.ActivityIndicatorBarButtonItem(out activityIndicator);
            NavigationItem.SetRightBarButtonItems(new UIBarButtonItem[] {
                NavigationBar.HamburgerMenuItem(),
                barButton
            }, true);

            // Not awaited, so ViewDidLoad returns before the notifications arrive. When the
            // request finishes, reload is cleared and the handler fills the table.
            LoadNotifications();

            async Task LoadNotifications()
            {
                var socialBellService = new SocialBellService(Settings.Instance.AccessToken);
                NotificationResult result = await socialBellService.GetNotifications();

                reload = false;
                BellNotificationHandler notificationHandler = new BellNotificationHandler(this);
                // The result goes to the handler without a check here, so null or error results
                // are left to BellNotificationHandler.
                notificationHandler.UpdateNotifications(notificationsTable, result);
            }
        }

        /// <summary>
        /// Touches UIKit directly without switching threads, so callers must already be on the main
        /// thread.
        /// </summary>
        public void ActivateIndicator(bool animate)
        {
            if (animate)
            {
                activityIndicator.StartAnimating();
            }
            else
            {
                activityIndicator.StopAnimating();
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Paired with the removal in ViewDidDisappear, so network events reach this screen
            // only while it is visible.
            IReachabilityExtensions.OnNetworkStatusChanged += NetworkChanged;
        }
        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);

            if (IReachabilityExtensions.OnNetworkStatusChanged != null)
            {
                IReachabilityExtensions.OnNetworkStatusChanged -= NetworkChanged;
            }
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

        void InvitationsButtonTouched(object sender, EventArgs e)
		{
			// MARK: INVITATION POPUP
			var container = new UIView();
			// The overlay covers the whole view with a dimming colour and is shown at once; the
			// card and close button are added later, in block.
			container.Frame = View.Frame;
			container.BackgroundColor = ButtonStyle.JBlackout;
			this.View.AddSubviews(container);

			UIView alertView = new UIView();
			// Paddings and insets differ by device class; sideInset gives a value only for iPad,
			// and topInset uses the default on iPad.
			nfloat topPadding = DeviceTraitManager.SizeByDevice(iPad: 36, iPhoneX: 24, iPhone: 24);
			nfloat bottomPadding = DeviceTraitManager.SizeByDevice(iPad: 32, iPhoneX: 38, iPhone: 6);

			nfloat sideInset = DeviceTraitManager.SizeByDevice(iPad: 48);
			nfloat topInset = DeviceTraitManager.SizeByDevice(iPad: default, iPhoneX: 32, iPhone: 32);

			// The card is the view less two side insets in width and less two top insets and the
			// banner ad height in height. For example, an 812-high phone with topInset 32 gives
			// 812 - 64 minus the ad height.
			alertView.Frame = new CoreGraphics.CGRect(sideInset, topInset,
				View.Frame.Width - (sideInset * 2),
				View.Frame.Height - (topInset * 2) - (iPhoneTraits.BannerAdHeight));
			alertView.BackgroundColor = UIColor.White;
			alertView.Layer.CornerRadius = 8.0f;
			alertView.Layer.ShadowColor = UIColor.Black.CGColor;
			alertView.Layer.ShadowOffset = new CoreGraphics.CGSize(0, 2);
			alertView.Layer.ShadowOpacity = 0.5f;
			// The shadow path uses bounds that already hold the card's size, because the frame was
			// set above.
			alertView.Layer.ShadowPath = UIBezierPath.FromRect(alertView.Bounds).CGPath;
			alertView.Layer.ShadowRadius = 7.0f;

			nfloat alertViewInsetWidth = alertView.Frame.Width - 32;
			nfloat alertViewInsetHeight = alertView.Frame.Height - 16;

			// NOTE: close button
			UIView closeMask = new UIView();
			// The 44-point close target sits 8 points in from the card's right edge, at
			// topPadding.
			closeMask.Frame = new CoreGraphics.CGRect(x: alertView.Frame.Width - 44 - 8,
				y: topPadding,
				width: 44,
				height: 44);

			UIButton closeButton = new UIButton();
			closeButton.Frame = new CoreGraphics.CGRect(0, 0, 44, 44);
			closeButton.SetImage(Images.GetTintedImage(ImageName.Call.TimesCircle,
				Colors.Cell.LightBorder.ColorWithAlpha(alpha: 1.0f)), UIControlState.Normal);
			// Tapping close removes the whole overlay, web view and all.
			closeButton.TouchUpInside += (sender2, e2) =>
			{
				container.Alpha = 1;
				UIView.Animate(0.2, () =>
				{
					container.Alpha = 0;
				});

				container.RemoveFromSuperview();
			};

			closeMask.AddSubview(closeButton);

			// NOTE: web view
			var webConfiguration = new WKWebViewConfiguration();
			// The orientation text comes from comparing the view's current width with its height.
			var orientation = View.Frame.Width > View.Frame.Height ? "landscape" : "portrait";
			webConfiguration.Preferences.JavaScriptCanOpenWindowsAutomatically = true;

			// The web view is the card's inner height less the top padding, the 44-point close row
			// and the bottom padding.
			nfloat height = alertViewInsetHeight - topPadding - 44 - bottomPadding;
			nfloat width = height - 32;

			WKWebView webView = new WKWebView(
					new CoreGraphics.CGRect(16, topPadding + 44, alertViewInsetWidth, height),
					webConfiguration);

			// block is a local function declared below; C# lets it be passed here before its
			// declaration.
			webView.NavigationDelegate = new WebNavigationDelegate(Website.General.Domain,
				Website.General.WithCodeDomain, block);

			// Falls back to the page without orientation when the oriented request gives null.
			var requestUrl = WebUrlRequestService.RequestPage(SettingsWebRequestPath.PendingInvitesViewPath, orientation)
				?? WebUrlRequestService.RequestPage(SettingsWebRequestPath.PendingInvitesViewPath);

			webView.LoadRequest(new NSUrlRequest(new NSUrl(requestUrl)));

			// Runs when the navigation delegate calls it. It stops and removes the popup spinner,
			// then adds the card and the close button to the overlay.
			void block()
			{
				activityIndicator.StopAnimating();
				activityIndicator.RemoveFromSuperview();

				container.AddSubviews(alertView);
				container.AddSubviews(closeMask);
			}

			// NOTE: activity indicator
			activityIndicator = new UIActivityIndicatorView();
			activityIndicator.Center = alertView.Center;
			this.View.AddSubview(activityIndicator);
			activityIndicator.StartAnimating();
		}
	}
}
