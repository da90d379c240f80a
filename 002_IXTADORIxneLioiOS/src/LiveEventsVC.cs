/*
 * Lists events in a table of three fixed sections (joined, ongoing and upcoming), built entirely
 * in code. ViewDidLoad creates the table, a spinner and pull-to-refresh. loadResources then
 * installs the nested DataSource and calls refreshData, which fetches all three lists through the
 * shared Model and reloads the table. The lists, their counts and the registration flags are
 * static, so the nested DataSource reads them directly, and a new instance of this controller
 * starts with whatever the last refresh left. A tap goes from DataSource.RowSelected, which
 * disables the data source, through the RowClicked event to onClickRow, which picks a segue by
 * section, end date, event id and isRegistered, or asks the user to log in; PrepareForSegue then
 * hands the selected event to EventVC.
 */
using UIKit;
using Foundation;

using IXTADOR.IxneLio.Shared.Business;
using System.Collections.Generic;
using Xamarin;
using System.Threading.Tasks;
using System;
using System.Drawing;
using System.Linq;
using static IXTADOR.IxneLio.Shared.Constants;
using IXTADOR.IxneLio.Shared;
using static IXTADOR.IxneLio.Shared.HelperMethods;
using System.Net.Http.Headers;
using System.Net.Http;
using Newtonsoft.Json;
using static IXTADOR.IxneLio.iOS.UIButtonX;
using static IXTADOR.IxneLio.Shared.NamesOf;

namespace IXTADOR.IxneLio.iOS
{
    [Register("LiveEventsVC")]
    public partial class LiveEventsVC : UIViewController
    {
        /// <summary>
        /// Tags of the four labels GetCell adds to each cell's content view.
        /// </summary>
        private const int TAG_EVENT_TITLE = 100;
        private const int TAG_EVENT_COUNTRY = 101;
        private const int TAG_EVENT_DATES = 102;
        private const int TAG_EVENT_STATUS = 103;

        NSIndexPath currentIndexPath;
        UIActivityIndicatorView activityIndicator;

        /// <summary>
        /// Static so the nested DataSource, which holds no reference to the controller, can read
        /// them; they also persist across instances of this controller.
        /// </summary>
        static bool allowPurchase;
        static bool isRegistered;
        static List<UserEvent> joinedEvents;
        static List<Event> ongoingEvents;
        static List<Event> upcomingEvents;
        /// <summary>
        /// Counts are set only at the end of refreshData, together with the reload, and
        /// RowsInSection reads them instead of the lists.
        /// </summary>
        static int numberOfJoinedEvents;
        static int numberOfOngoingEvents;
        static int numberOfUpcomingEvents;
        static string challengeStatus;

        NSObject observer;
        readonly Model _model = Model.Instance;

        public LiveEventsVC (IntPtr handle) : base (handle) { }

        public override void ViewDidLoad()
        {
            // The storyboard view is replaced with a plain white UIView before anything is added,
            // so all layout here is built in code; base.ViewDidLoad runs after that.
            View = new UIView { BackgroundColor = UIColor.White };

            Add(tableView = new UITableView {
                TranslatesAutoresizingMaskIntoConstraints = false
            });

            Add(activityIndicator = new UIActivityIndicatorView() {
                TranslatesAutoresizingMaskIntoConstraints = false,
                HidesWhenStopped = true,
                BackgroundColor = MuddyGreen,
                ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.WhiteLarge,
                Layer = {
                    CornerRadius = 8,
                    MasksToBounds = true,
                    BorderColor = WaterGreen.CGColor,
                    BorderWidth = 4
                }
            });

            // The table fills the space between the top and bottom layout guides, and the spinner
            // is a 100 by 100 box centred on it.
            NSLayoutConstraint.ActivateConstraints(new[] {
                tableView.TopAnchor.ConstraintEqualTo(TopLayoutGuide.GetBottomAnchor()),
                tableView.LeftAnchor.ConstraintEqualTo(View.LeftAnchor),
                tableView.RightAnchor.ConstraintEqualTo(View.RightAnchor),
                tableView.BottomAnchor.ConstraintEqualTo(BottomLayoutGuide.GetTopAnchor()),

                activityIndicator.WidthAnchor.ConstraintEqualTo(100),
                activityIndicator.HeightAnchor.ConstraintEqualTo(100),
                activityIndicator.CenterXAnchor.ConstraintEqualTo(tableView.CenterXAnchor),
                activityIndicator.CenterYAnchor.ConstraintEqualTo(tableView.CenterYAnchor)
            });


            UIRefreshControl refresh = new UIRefreshControl {
                AttributedTitle = new NSAttributedString("Pull to refresh")
            };
            refresh.ValueChanged += (sender, e) => refreshData();
            tableView.RefreshControl = refresh;

            // Index 0 puts the background image behind the table and spinner.
            View.InsertSubview(UIImageControl("layoutBg.png"), 0);

            base.ViewDidLoad ();
            // DataSource must be installed by loadResources before refreshData reloads the table.
            loadResources();
        }

        public override void ViewWillAppear (bool animated)
        {
            base.ViewWillAppear(animated);
            // Clears any selection kept from the last tap and re-enables the data source that
            // RowSelected disabled.
            tableView.DeselectAll(false);
            EnableDataSource(tableView, true);
        }

        public override void ViewDidAppear (bool animated)
        {
            base.ViewDidAppear(animated);

            // The intro is skipped entirely when the last page recorded was this one; both device
            // cases give the same text.
            if (_model.GetLastPageName() == "LiveEvents")
                return;

            string text = null;
            switch (_model.GetDevice())
            {
                case AppxConstants.debugDevice:
                    text = "Let's look at a Challenge in detail. First consider if you need to register for an account.";
                    break;
                default:
                    text = "Let's look at a Challenge in detail. First consider if you need to register for an account.";
                    break;
            }

            AudioPlayback audioPlayback = new AudioPlayback();
            bool isPlaying = audioPlayback.IsPlaying();

            // The events intro is also skipped while audio is playing right after the first entry
            // or after the tutorial.
            if (_model.very_first_entry && isPlaying)
                return;

            if ((_model.GetLastPageName() == "TutorialScreen") && isPlaying)
                return;

            if (!_model.events_popup_shown)
            {
                // The flag is consumed before the device check, so on other devices the intro
                // never plays for the rest of the Model's lifetime.
                _model.events_popup_shown = true;

                if (_model.GetDevice() == AppxConstants.debugDevice)
                {
                    audioPlayback.SetIntroText(text);
                    audioPlayback.PlayAudio();
                }
            }
        }

        /// <summary>
        /// Runs as async void from RowClicked, so nothing awaits it, and RowSelected has already
        /// returned once the first await yields.
        /// </summary>
        async void onClickRow(object sender, EventArgs e)
        {
            // Relies on the table still reporting the tapped row as selected, since RowSelected
            // only cleared the cell's own Selected flag.
            var clickedIndexGroup = tableView.IndexPathForSelectedRow;
            var clickedUserEvent = EventAt(clickedIndexGroup);

            int EventId = clickedUserEvent.EventId;
            _model.challenge_id = clickedUserEvent.ChallengeId;

            if (clickedIndexGroup.Section == 0)   // if user has joined, this is for him
            {
                // A finished event stores its formatted end date under evDateFormatted and goes to
                // segFinished, whether or not the user is registered.
                if (clickedUserEvent.EndDate < DateTime.Now) //if challenge/event has finished
                {
                    _model.WriteStringToPreference(Constants.Keys.evDateFormatted, clickedUserEvent.EndDateStr);
                    PerformSegue("segFinished", this);
                }
                else
                {
                    currentIndexPath = clickedIndexGroup;
                    if (isRegistered)
                    {
                        // The match list is fetched and logged first unless
                        // CompHelper.BEGIN_COMP_GAME.InString accepts the challenge id; the test
                        // segue follows either way.
                        if (!CompHelper.BEGIN_COMP_GAME.InString(clickedUserEvent.ChallengeId))
                        {
                            await _model.GetMatchList(true);
                            CommonEffectsHandler.SetNavigationBackButton(this, Constants.navig8ToMain);
                            // Logs the first match's level; an empty match list logs none.
                            _model.LogSomething($"segTest {_model.ChallengeMatchList.FirstOrDefault()?.Level}");
                        }
                        PerformSegue(Constants.segTest, this);
                    }
                    else
                    {
                        handleNotLoggedIn();
                    }
                }
            }
            else if (clickedIndexGroup.Section == 1 || clickedIndexGroup.Section == 2) // on going & upcoming events choosen, this is for him
            {
                if (EventId != 0)   // not weekend event
                {
                    if (isRegistered)
                    {
                        // Section 1 (ongoing) goes to segControls and section 2 (upcoming) goes to
                        // segRulesUpcoming.
                        if (clickedIndexGroup.Section == 1)
                            PerformSegue(Constants.segControls, this);
                        else
                            PerformSegue(Constants.segRulesUpcoming, this);
                    }
                    else
                        handleNotLoggedIn();
                }
                else
                {
                    // Each of the three underlined runs carries a tap action that tracks
                    // PurchaseWCP and opens FCPurchaseUs, returning Task.Delay(0) as an already
                    // completed task.
                    var builder = new Foundation.NSMutableAttributedString()
                        .Append("PLAY WITH ALICE AND BENJAMIN AND JOIN THE", new UIStringAttributes(), PTSansMiddle(x3Body))
                        .Append("\tWORLD CHESS PROGRESS", new UIStringAttributes {
                            ForegroundColor = White,
                            Font = PTSansBold(x4Body),
                            BackgroundColor = Gray,
                            UnderlineStyle = NSUnderlineStyle.Single
                        }, () => {
                            Insights.Track(NamesOf.AppStore.PurchaseWCP);
                            UIApplication.SharedApplication.OpenUrl(new NSUrl(AppxConstants.FCPurchaseUs));
                            return Task.Delay(0);
                        })
                        .Append(@".
Project WCP has been a life project for GM and IM Arthur Penlow since his youth. He started offering training to adults in 2011."
                                , new UIStringAttributes(), PTSansMiddle(x3Body))
                        .Append("\tThe", new UIStringAttributes { ForegroundColor = MuddyGreen, Font = PTSansMiddle(x3Body) })
                        .Append("\tWorld Chess Progress ", new UIStringAttributes {
                            ForegroundColor = White, Font = PTSansBold(x4Body), BackgroundColor = Gray,
                            UnderlineStyle = NSUnderlineStyle.Single
                        }, () => {
                            Insights.Track(NamesOf.AppStore.PurchaseWCP);
                            UIApplication.SharedApplication.OpenUrl(new NSUrl(AppxConstants.FCPurchaseUs));
                            return Task.Delay(0);
                        })
                        .Append($"{Constants.EVENT_PRICE} typical club: {Constants.EVENT_LENGTH}. Lessons now $2.99 on the Apple Store. $9 in other stores.", new UIStringAttributes(), PTSansMiddle(x3Body))
                        .Append("\tThen you can join the weekly events within World Chess Progress, services at the core of the distance chess world. After this first event you can join any event you see listed in this app for $1.99.", new UIStringAttributes { ForegroundColor = MuddyGreen, Font = PTSansMiddle(x3Body) })
                        .Append("\tFor more information ", new UIStringAttributes { ForegroundColor = White, Font = PTSansMiddle(x3Body), BackgroundColor = Gray, UnderlineStyle = NSUnderlineStyle.Single }, () => {
                            Insights.Track(NamesOf.AppStore.PurchaseWCP);
                            UIApplication.SharedApplication.OpenUrl(new NSUrl(AppxConstants.FCPurchaseUs));
                            return Task.Delay(0);
                        });
                    var message = builder.L ();

                    // The notification body is 22 copies of Space150 passed through ToWords with
                    // an empty argument.
                    var body = $@"{Enumerable.Repeat($"{Space150}", 22).ToWords("")}";
                    CommonEffectsHandler.DisplayNotification3(View, body);
                }
            }
        }

        void handleNotLoggedIn()
        {
            // When the last page was LoginPage, no alert is shown.
            if (_model.GetLastPageName() == "LoginPage")
                return;

            UIAlertView alert = new UIAlertView {
                Title = "You are not logged in",
                Message = "To join an event you must either register for a free account or log in as an existing user."
            };
            alert.AddButton("Cancel");
            alert.AddButton("Log in");
            alert.AddButton("Register");

            // ButtonIndex follows AddButton order: 0 is Cancel, 1 is Log in and 2 is Register.
            alert.Clicked += (object s, UIButtonEventArgs ev) =>
            {
                switch (ev.ButtonIndex)
                {
                    case 0:
                        cancel();
                        break;
                    case 1:
                        login();
                        break;
                    case 2:
                        register();
                        break;
                }
            };

            alert.Show();
        }

        void cancel()
        {
            // Only Cancel re-enables the data source at once; after login or register,
            // ViewWillAppear re-enables it when this screen returns.
            EnableDataSource(tableView, true);
        }

        void login()
        {
            PerformSegue(segLogin, this);
        }

        void register()
        {
            PerformSegue(segRegister, this);
        }

        /// <summary>
        /// Async void, started from loadResources and from pull-to-refresh; challengeStatus is
        /// cleared and the spinner started before any fetch.
        /// </summary>
        async void refreshData()
        {
            challengeStatus = null;
            activityIndicator.StartAnimating();

            // All three fetches and the preference reads run in parallel; the awaits below only
            // continue after every one finishes. Without the server's answer the earlier lists stand.
            var joined = _model.GetJoinedEvents();
            var ongoing = _model.GetOngoingEvents();
            var upcoming = _model.GetUpcomingEvents();
            try
            {
                await Task.WhenAll(
                    joined,
                    ongoing,
                    upcoming,
                    Task.Run(
                        () => {
                            // Runs on a thread-pool thread and writes the two static flags;
                            // isRegistered needs both preference getters to return non-null.
                            allowPurchase = Convert.ToBoolean(GetContentOf(ALLOW_PURCHASE_ITEMS));
                            isRegistered = (_model.GetUsernameFromPreferences() != null) && (_model.GetPasswordFromPreferences() != null);
                        }
                    )
                );

                joinedEvents = joined.Result;
                ongoingEvents = ongoing.Result;
                upcomingEvents = upcoming.Result;
            }
            catch (HttpRequestException)
            {
            }
            // A list that has never loaded counts as 0 rows, so after a failed first fetch all
            // three sections show empty.
            numberOfJoinedEvents = joinedEvents?.Count ?? 0;
            numberOfOngoingEvents = ongoingEvents?.Count ?? 0;
            numberOfUpcomingEvents = upcomingEvents?.Count ?? 0;

            //run this always so scrolling is enabled
            activityIndicator.StopAnimating();
            tableView.ReloadData();
        }

        void loadResources()
        {
            var source = new DataSource();
            tableView.Source = source;
            // RowClicked is subscribed before the first refresh, so taps on the first loaded rows
            // reach onClickRow.
            source.RowClicked += onClickRow;
            refreshData();
        }

        public override void PrepareForSegue(UIStoryboardSegue segue, NSObject sender)
        {
            base.PrepareForSegue(segue, sender);
            if (segue.DestinationViewController is EventVC eventVC)
            {
                // EventVC gets the event at the selected row, and upcoming is true only for
                // section 2.
                eventVC.currentEvent = EventAt(tableView.IndexPathForSelectedRow);
                eventVC.upcoming = tableView.IndexPathForSelectedRow.Section == 2;
            }
        }

        /// <summary>
        /// The event of a row: sections 0, 1 and 2 list the joined, ongoing and upcoming events.
        /// </summary>
        static Event EventAt(NSIndexPath path)
        {
            // Array order matches section numbers and header titles; List<UserEvent> fits
            // IReadOnlyList<Event> through covariance, so UserEvent is an Event. A null list or an
            // out-of-range row throws here.
            return new IReadOnlyList<Event>[] { joinedEvents, ongoingEvents, upcomingEvents }[path.Section][path.Row];
        }

        [Outlet]
        private UITableView tableView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (tableView != null)
            {
                // Removed from its superview before the outlet is cleared.
                tableView.RemoveFromSuperview();
                tableView = null;
            }
        }

        private class DataSource : UITableViewSource
        {
            /// <summary>
            /// Starts with an empty handler, so raising it never meets null even with no
            /// subscribers.
            /// </summary>
            public event EventHandler RowClicked = (sender, e) => { };

            string country;
            string dateTemplate;
            string ongoingTemplate;
            /// <summary>
            /// Literal status prefixes, in which the asterisks and underscores become part of the
            /// label text; challenge is independentChallenge upper-cased between asterisks.
            /// </summary>
            string joined = "*Joined* ",
                   notJoined = "_Not joined_ ",
                   challenge = $"*{independentChallenge.ToUpper()}*; ",
                   worldwide = "Worldwide; ",
                   repeats;

            public DataSource() : base()
            {
                dateTemplate = "{0:d MMM} - {1:d MMM yyyy}";
                // Only index 1 is used, so ongoing rows show just the end date although both dates
                // are passed.
                ongoingTemplate = "until {1:d MMM yyyy}";
            }

            /// <summary>
            /// Always three sections, even when a list is empty; the header titles follow the same
            /// fixed order.
            /// </summary>
            public override nint NumberOfSections(UITableView tableView) => 3;

            public override nint RowsInSection(UITableView tableview, nint section)
            {
                // Any section other than 0 or 1 reads the upcoming count.
                return section == 0 ? numberOfJoinedEvents : section == 1 ? numberOfOngoingEvents : numberOfUpcomingEvents;
            }

            public override string TitleForHeader(UITableView tableView, nint section) => new[] { "Joined", "Ongoing", "Upcoming" }[section];

            public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
            {
                // A new cell is created on each call rather than dequeued; country is held in a
                // field shared by all calls and becomes "Worldwide; " for a null or empty country.
                var e = EventAt(indexPath);
                country = string.IsNullOrEmpty(e.Country) ? worldwide : e.Country + "; ";
                var cell = new UITableViewCell(UITableViewCellStyle.Default, "event");
                cell.ContentView.AddSubviews(
                    new UILabel { Tag = TAG_EVENT_TITLE, Text = e.Name },
                    new UILabel { Tag = TAG_EVENT_COUNTRY, Text = country },
                    new UILabel { Tag = TAG_EVENT_DATES, Text = string.Format(indexPath.Section == 1 ? ongoingTemplate : dateTemplate, e.StartDate, e.EndDate) },
                    new UILabel { Tag = TAG_EVENT_STATUS, Text = (joinedEvents?.Any(j => j.Code == e.Code) == true ? joined : notJoined) + (e.ChallengeId != null ? challenge : "") });
                return cell;
            }

            /// <summary>
            /// Clears the highlight, disables the data source so further taps are held off until it
            /// is re-enabled, and then raises RowClicked.
            /// </summary>
            public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
            {
                tableView.CellAt(indexPath).Selected = false;
                EnableDataSource(tableView, false);
                RowClicked?.Invoke(this, new EventArgs());  
            }

        }

    }
}
