/*
 * Shows a notification bell and keeps its unread badge in sync. Tapping the bell button or the
 * bell view pushes a SocialBellVC from the Main storyboard. BellNotificationHandler.Instance loads
 * the stored count and polls SocialBellService. SaveCount stores the count and posts
 * NOTIFICATION_BELL_COUNT_CHANGED with it, and each SocialBellView turns that into a shown or
 * hidden orange badge. UpdateNotifications fills the bell screen's table with a
 * NotificationsTableDataSource and resets the count to zero; that source opens member profiles and
 * sends accept, dismiss and status changes for connection requests to the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business.BellNotificationData;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class SocialBellButton : UIButton
    {
        public SocialBellButton(CoreGraphics.CGRect rect, UINavigationController navigationController, UIImage image)
        : base(rect)
        {
            Initialize(navigationController, image);
        }


        private void Initialize(UINavigationController navigationController, UIImage image)
        {
            // Each tap instantiates a fresh SocialBellVC and pushes it onto the given navigation
            // controller.
            this.Event(UIControlEvent.TouchUpInside, (sender, e) =>
            {
                var socialBellVC = UIStoryboard.FromName("Main", null).InstantiateViewController("SocialBellVC") as SocialBellVC;
                navigationController.PushViewController(socialBellVC, true);
            });
            this.SetBackgroundImage(image, UIControlState.Normal);
        }
    }


    public class SocialBellView : UIView
    {
        private readonly bool iPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;

        private readonly UIImage notificationImage = UIImage.FromBundle("SocialBell/Notification");

        private UILabel badgeCounter;
        private SocialBellBadgeCircle badgeCircle;

        private NSObject bellCountChangeObserver;

        public SocialBellView(CoreGraphics.CGRect rect, UINavigationController navigationController) : base(rect)
        {
            Initialize(navigationController);
        }


        public SocialBellView(UINavigationController navigationController)
        {
            Initialize(navigationController);
        }


        private void Initialize(UINavigationController navigationController)
        {
            this.BackgroundColor = UIColor.Clear;
            // CancelsTouchesInView is false, so touches are still delivered to the view while the
            // tap is recognised.
            this.AddGestureRecognizer(new UITapGestureRecognizer(() =>
            {
                var socialBellVC = UIStoryboard.FromName("Main", null).InstantiateViewController("SocialBellVC") as SocialBellVC;
                navigationController.PushViewController(socialBellVC, true);
            }) { CancelsTouchesInView = false });
            Add(new UIImageView(notificationImage) { ContentMode = UIViewContentMode.ScaleAspectFit });

            if (bellCountChangeObserver == null)
            {
                // The count arrives as the notification's object. The badge views it updates are
                // created only in WillMoveToWindow, so the view has to reach a window before a
                // count is posted.
                bellCountChangeObserver = NSNotificationCenter.DefaultCenter.AddObserver(Constants.NOTIFICATION_BELL_COUNT_CHANGED,
                BellCountChanged);
            }
        }


        private void BadgeHidden(bool isHidden)
        {
            badgeCounter.Hidden = isHidden;
            badgeCircle.Hidden = isHidden;
        }


        /// <summary>
        /// A missing or non-number object counts as -1. Both -1 and 0 hide the badge, while a count
        /// of 5 shows "5".
        /// </summary>
        private void BellCountChanged(NSNotification notification)
        {
            var countNumber = notification.Object as NSNumber;
            int count = countNumber != null ? countNumber.Int32Value : -1;
            if (count >= 0)
            {
                if (count == 0)
                {
                    BadgeHidden(true);
                }
                else if (count > 0)
                {
                    badgeCounter.Text = "" + count;
                    BadgeHidden(false);
                }

            }
            else
            {
                BadgeHidden(true);
            }
        }

        /// <summary>
        /// On iPad the icon grows 5 points past each edge. The circle is a third of the width on
        /// iPad or width/2.5 on a phone, centred on the right edge and raised above the top; a
        /// 30-point phone bell gives a 12-point circle at x 24, y -5. The label is a square one
        /// font line height wide, placed near the right edge.
        /// </summary>
        public override void LayoutSubviews()
        {
            foreach (var notificationImageView in Subviews.OfType<UIImageView>())
            {
                notificationImageView.Frame = Bounds.Inset(iPad ? -5f : 0f, iPad ? -5f : 0f);
            }

            var boundsWidth = Bounds.Width;
            var circleSize = iPad ? boundsWidth / 3 : boundsWidth / 2.5f;
            var halfCircleSize = circleSize / 2;
            badgeCircle.Frame = new CoreGraphics.CGRect(boundsWidth - halfCircleSize, -(iPad ? 7f : 5f), circleSize, circleSize);
            badgeCounter.Frame = new CoreGraphics.CGRect(boundsWidth - badgeCounter.Font.LineHeight + 5, 0 - (iPad ? -5f : 2f), badgeCounter.Font.LineHeight, badgeCounter.Font.LineHeight);
        }
        /// <summary>
        /// The badge views are created once, on the first move to a window, with the counter
        /// hidden. Later calls reapply its font, color and alignment and make the circle's
        /// visibility follow the counter's.
        /// </summary>
        public override void WillMoveToWindow(UIWindow window)
        {
            base.WillMoveToWindow(window);
            if (badgeCircle == null)
            {
                Add(badgeCircle = new SocialBellBadgeCircle());
            }
            if (badgeCounter == null)
            {
                Add(badgeCounter = new UILabel { Hidden = true });
            }

            var countStr = badgeCounter.Text ?? "";
            var framed = true;
            // With no frame yet, the counter gets a provisional frame 12 points wide per character
            // of its text and 12 high, and a layout pass is requested to place it properly.
            if (badgeCounter.Frame.IsEmpty)
            {
                framed = false;
                badgeCounter.Frame = new CoreGraphics.CGRect(0, 0, countStr.Length * 12, 12);
            }
            badgeCounter.AdjustsFontSizeToFitWidth = true;
            badgeCounter.TextColor = UIColor.White;
            badgeCounter.Font = UIFont.FromName("HelveticaNeue-Light", iPad ? 15f : 10f);
            badgeCounter.TextAlignment = UITextAlignment.Center;
            badgeCounter.LineBreakMode = UILineBreakMode.TailTruncation;
            badgeCircle.Hidden = badgeCounter.Hidden;
            if (!framed)
            {
                SetNeedsLayout();
            }

        }
    }


    public class SocialBellBadgeCircle : UIView
    {
        public SocialBellBadgeCircle()
        {
            Initialize();
        }


        public SocialBellBadgeCircle(CoreGraphics.CGRect rect) : base(rect)
        {
            Initialize();
        }


        private void Initialize()
        {
            BackgroundColor = UIColor.Clear;
        }


        public override void Draw(CoreGraphics.CGRect rect)
        {
            base.Draw(rect);
            using (var ctx = UIGraphics.GetCurrentContext())
            {
                ctx.SetFillColor(Constants.COLOR_ORANGE.CGColor);

                var width = Bounds.Width;
                var height = Bounds.Height;

                ctx.AddArc(width / 2, height / 2, width / 2, 0f, (float)Math.PI * 2, true);
                ctx.DrawPath(CoreGraphics.CGPathDrawingMode.Fill);
            }
        }
    }


    /// <summary>
    /// Holds the app-wide unread count through Instance. An instance built with a controller does
    /// not load or poll the count; its UpdateNotifications writes through Instance instead.
    /// </summary>
    public sealed class BellNotificationHandler
    {
        /// <summary>
        /// syncRoot serialises SaveCount, so the in-memory count, the stored values and the posted
        /// notification change together.
        /// </summary>
        private static readonly object syncRoot = new object();
        private const int retentionDays = 14;
        private const int syncIntervalSeconds = 30;

        /// <summary>
        /// User defaults keys for the count, the time it was saved, and the last notification fetch
        /// time.
        /// </summary>
        private const string countDateStorageKey = "badge-notification-date";
        private const string countStorageKey = "badge-notification-count";
        private int badgeCount;
        private const string notificationFetchDateStorageKey = "notfication-fetch-date";

        private const int waitingRoom = 1 * 1000;

        static volatile BellNotificationHandler instance = null;

        private volatile bool countSyncInProgress;

        private readonly SocialBellVC controller;

        /// <summary>
        /// Created on first access without a lock. Only the private constructor loads the count and
        /// starts polling.
        /// </summary>
        public static BellNotificationHandler Instance
        {
            get
            {

                return instance == null ? (instance = new BellNotificationHandler()) : instance;
            }


        }

        BellNotificationHandler()
        {
            Initialize();
        }

        public BellNotificationHandler(SocialBellVC controller)
        {
            this.controller = controller;
        }

        public int BadgeCount => badgeCount;

        /// <summary>
        /// Takes the stored count, then asks the server for the unread count every syncIntervalSeconds.
        /// </summary>
        void Initialize()
        {
            // IntForKey yields 0 when nothing is stored, so a fresh install starts at 0.
            badgeCount = (int)NSUserDefaults.StandardUserDefaults.IntForKey(countStorageKey);
            SyncCount();
            NSTimer.CreateRepeatingScheduledTimer(syncIntervalSeconds, t => SyncCount());
        }

        /// <summary>
        /// A sync is skipped while another is running or when there is no access token. Errors are
        /// swallowed and keep the previous count, and the flag is cleared on both paths. The server
        /// timestamp is stored in round-trip "o" format.
        /// </summary>
        private async void SyncCount()
        {
            if (countSyncInProgress || Settings.Instance.AccessToken == null)
                return;
            countSyncInProgress = true;
            try
            {
                var result = await new SocialBellService().GetCount();
                SaveCount(result.Count, result.Timestamp.ToString("o"));
            }
            catch (Exception)
            {
            }
            countSyncInProgress = false;
        }

        /// <summary>
        /// Shows the notifications in the table; they count as read from now on.
        /// </summary>
        public void UpdateNotifications(UITableView table, NotificationResult result)
        {
            // Needs an instance created with a controller, whose ActivateIndicator and
            // NavigationController the new source uses.
            table.Source = new NotificationsTableDataSource(table, result.Notifications, controller.ActivateIndicator, controller.NavigationController, result.FetchTime);
            table.ReloadData();
            var timestamp = result.FetchTime.ToString("o");
            // The fetch time and a zero count are saved through Instance, so the singleton's count
            // changes and every registered bell view gets the zero.
            Instance.SaveNotificationsFetchTimestamp(timestamp);
            Instance.SaveCount(0, timestamp);
        }


        public void SaveNotificationsFetchTimestamp(string timestamp)
        {

            Helpers.UserDefaults.Set(timestamp, notificationFetchDateStorageKey);
        }



        /// <summary>
        /// Clears the stored keys and the in-memory count but posts nothing, so bell views keep
        /// their last badge until the next SaveCount.
        /// </summary>
        public void Reset()
        {
            Helpers.UserDefaults.Remove(notificationFetchDateStorageKey);
            Helpers.UserDefaults.Remove(countDateStorageKey);
            Helpers.UserDefaults.Remove(countStorageKey);
            badgeCount = 0;
        }


        /// <summary>
        /// With isSyncing true, only the in-memory count and the notification change; nothing is
        /// written to user defaults.
        /// </summary>
        private void SaveCount(int count, string timestamp, bool isSyncing = false)
        {
            lock (syncRoot)
            {
                badgeCount = count;
                if (!isSyncing)
                {
                    Helpers.UserDefaults.Set(count, countStorageKey);
                    Helpers.UserDefaults.Set(timestamp, countDateStorageKey);
                }

                // Default-centre observers run synchronously on the posting thread, here while
                // syncRoot is held, and read the count from the NSNumber object.
                NSNotificationCenter.DefaultCenter.PostNotificationName(Constants.NOTIFICATION_BELL_COUNT_CHANGED, NSNumber.FromInt32(count));
            }
        }
    }


    public partial class NotificationsTableDataSource : UITableViewSource
    {
        private UITableView notifiacationsTableView;
        private readonly bool iPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;

        private readonly UIImage PlaceholderL;
        private readonly UIImage Placeholder;

        private const string userConnectionNotificationCellIdentifier = "userConnectionNotificationCell";
        private const string userConnectionHeaderCellIdentifier = "userConnectionHeaderCell";
        private readonly List<SocialBellNotification> notifications;
        private List<SocialBellNotification> pendingRequests;
        private Action<bool> activateActivityIndicator;

        private UINavigationController navigationController;

        private volatile bool updating = false;

        public NotificationsTableDataSource(
        UITableView notifiacationsTableView,
        List<SocialBellNotification> notifications,
        Action<bool> activateActivityIndicator,
        UINavigationController navigationController,
        DateTime lastFetchDate
        )
        {
            this.notifiacationsTableView = notifiacationsTableView;
            this.notifications = notifications;
            this.activateActivityIndicator = activateActivityIndicator;
            this.navigationController = navigationController;

            PlaceholderL = new UIImage("Placeholder-L.png");
            Placeholder = new UIImage("Placeholder.png");

        }

        #region Methods
        /// <summary>
        /// Only UserConnectionCell rows react, and the row index selects the notification, so rows
        /// and the notifications list must line up one to one. Once Model.Config calls back, a
        /// MemberProfileViewController for the sender is pushed after a slide-left animation,
        /// carrying the six-letter code when the state holds one.
        /// </summary>
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {

            var cell = tableView.CellAt(indexPath);

            if (cell is UserConnectionCell)
            {

                var notification = notifications[(int)indexPath.Row];

                var model = new Model();

                model.Config(state =>
                    {
                        Animation.PushSlideLeft(navigationController);
                        var memberProfileVC =
                        UIStoryboard.FromName("MemberProfile", null).InstantiateInitialViewController() as
                        MemberProfileViewController;
                        memberProfileVC.playerId = notification.Data.Sender.ID;
                        var sixLetterCode = state as SixLetterCode;
                        if (sixLetterCode != null)
                        {
                            memberProfileVC.SixLetterCode = sixLetterCode;
                        }
                        navigationController.PushViewController(memberProfileVC, true);
                    });
            }

        }

        private void HandleEvents(UserConnectionCell cell)
        {
            cell.BtnChange.Event((sender, e) => ChangeStatusCell(sender));

            cell.AcceptBtn.Event((sender, e) =>
            {

                ApproveCell(sender, true);


            });
            cell.RejectBtn.Event((sender, e) =>
            {

                DismissCell(sender, false);

            });
        }




        private async void ChangeStatusCell(Object sender)
        {

            var btn = sender as UIButton;
            // The cell is found three superviews above the button. If the cell's view nesting
            // changes, the cast yields null and the tap is ignored.
            var cell = btn.Superview.Superview.Superview as UserConnectionCell;

            if (cell != null)
            {
                // Only cells with ChangeStatus set react. Both buttons stay disabled and the
                // pending cell inactive until the service reply has been applied.
                if (cell.ChangeStatus)
                {

                    cell.AcceptBtn.Enabled = cell.RejectBtn.Enabled = false;
                    var indexPath = this.notifiacationsTableView.IndexPathForCell(cell);
                    SetActivePendingCell(false, indexPath);



                    var result = await new SocialBellService().ChangeDismissedStatus(notifications[(int)indexPath.Row].Data.TargetID);


                    // IndexOf returns the first equal entry, which is this same row unless an
                    // equal notification sits earlier.
                    var index = notifications.IndexOf(notifications[(int)indexPath.Row]);

                    // The server's Action replaces the local one and the cell redraws.
                    // pendingRequests is then rebuilt from the entries still Pending, and the
                    // table reloads before the cell is reactivated.
                    notifications[index].Data.Action = result.Data.Action;


                    cell.UpdateCell(cell.ApprovedView, cell.DismissedView, cell.SeparatorView, cell.SeperatorViewLineHeight);
                    pendingRequests = notifications.Where(x => x.Data.Action == SocialBellAction.Pending).ToList();

                    notifiacationsTableView.ReloadData();
                    cell.AcceptBtn.Enabled = cell.RejectBtn.Enabled = true;
                    SetActivePendingCell(true, indexPath);
                }
            }
        }

        private async void DismissCell(Object sender, bool approve)
        {
            var btn = sender as UIButton;
            var indexPath = notifiacationsTableView.IndexPathForCell(btn.Superview.Superview.Superview as UITableViewCell);
            var cell = btn.Superview.Superview.Superview as UserConnectionCell;
            if (cell != null)
            {
                // Only the tapped button is disabled while the dismiss request runs.
                btn.Enabled = false;
                SetActivePendingCell(false, indexPath);

                var result = await new SocialBellService().DismissRequest(notifications[(int)indexPath.Row].Data.TargetID);
                btn.Enabled = true;

                var index = notifications.IndexOf(notifications[(int)indexPath.Row]);

                notifications[index].Data.Action = result.Data.Action;


                cell.UpdateCell(cell.ApprovedView, cell.DismissedView, cell.SeparatorView, cell.SeperatorViewLineHeight);
                pendingRequests = notifications.Where(x => x.Data.Action == SocialBellAction.Pending).ToList();


                notifiacationsTableView.ReloadData();
                SetActivePendingCell(true, indexPath);

            }
        }

        private async void ApproveCell(Object sender, bool approve)
        {
            var btn = sender as UIButton;
            var cell = btn.Superview.Superview.Superview as UserConnectionCell;

            var model = new Model();
            // Nothing is sent unless the cell was found and Model.IsOnline reports a connection.
            if (cell != null && await model.IsOnline())
            {
                Pause();
                var indexPath = this.notifiacationsTableView.IndexPathForCell(cell);

                cell.DisableButtons();


                SetActivePendingCell(false, indexPath);

                var result = await new SocialBellService().Accept(notifications[(int)indexPath.Row].Data.TargetID);

                var index = notifications.IndexOf(notifications[(int)indexPath.Row]);

                notifications[index].Data.Action = result.Data.Action;


                cell.UpdateCell(cell.ApprovedView, cell.DismissedView, cell.SeparatorView, cell.SeperatorViewLineHeight);

                pendingRequests = notifications.Where(x => x.Data.Action == SocialBellAction.Pending).ToList();

                notifiacationsTableView.ReloadData();

                // Once the reply is applied, activity indicators inside the button's view tree are
                // stopped on the main thread.
                foreach (var view in btn.TraverseViewToList().Where(x => x is UIActivityIndicatorView))
                {
                    Runner.RunInMainThread(((UIActivityIndicatorView)view).StopAnimating);
                }

                SetActivePendingCell(true, indexPath);
            }
            else
            {
                // Otherwise an offline error popup is awaited. Then the buttons under the cell's
                // approved view are re-enabled and the button's indicators stopped, each on the
                // main thread.
                await new Model().ErrorPopup(LocalizableText.OFFLINE_ERROR);
                foreach (var view in cell.ApprovedView.TraverseViewToList().Where(x => x is UIButton))
                {
                    Runner.RunInMainThread(() => ((UIButton)view).Enabled = true);
                }
                foreach (var view in btn.TraverseViewToList().Where(x => x is UIActivityIndicatorView))
                {
                    Runner.RunInMainThread(((UIActivityIndicatorView)view).StopAnimating);
                }
            }
        }
        #endregion

    }
}
