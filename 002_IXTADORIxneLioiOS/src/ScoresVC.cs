/*
 * Shows the scores screen with two tabs, highscores and the player's statistics, each in its own
 * table view. A tab button sets currentSelection, which stores the category in the shared model
 * and starts loading. Statistics are fetched only when the category is PROFILE, and they are
 * wrapped in StatisticsHelper and the nested StatsDataSource. The highscore tab fills the static
 * highscoreList that the nested HighscoreSource reads. Much of the state is static and so outlives
 * one screen instance. Row taps come back through events whose integer sender carries the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using UIKit;
using System.IO;
using GoogleAnalytics.iOS;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using IXTADOR.IxneLio.Shared.Helper;
using Xamarin;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.ViewModels;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;

namespace IXTADOR.IxneLio.iOS
{
	public partial class ScoresVC : UIViewController
	{
		/// <summary>
		/// Values of model.CurrentCategory; the TAG_ constants are view tags used to find cell
		/// subviews via ViewWithTag.
		/// </summary>
		const int PROFILE = 0;
		const int HIGHSCORES = 1;
		const int TAG_IMAGE = 100;
		const int TAG_CELL_TITLE = 101;
		const int TAG_CELL_SUBTITLE = 102;

		/// <summary>
		/// Static, so the download being tracked is shared by every instance of this screen.
		/// </summary>
		static Task DownloadTask { get; set; }

		public ScoresVC (IntPtr handle) : base (handle)
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			LoadResources ();
			// The highscore table's rows come from the static highscoreList, so it is empty until
			// a fetch succeeds.
			tableViewHighscores.Source = new HighscoreSource ();
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			// RowClicked is static, so the handler is attached only while the screen is visible
			// and removed on disappear.
			HighscoreSource.RowClicked += onClickHighscoreRow;
		}

		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear (animated);
			HighscoreSource.RowClicked -= onClickHighscoreRow;
		}




		#region -= private helpers =-

		/// <summary>
		/// A write-only property: the tab chosen is kept in model.CurrentCategory, then loading starts.
		/// </summary>
		int currentSelection { set { model.CurrentCategory = value; this.startLoading (); } }
		static UIImage profileImage;
		static int LiveEventSeparatorRow;
		static int LiveChallengeSeparatorRow;
		static int LevelSeparatorRow;

		/// <summary>
		/// The shared model instance; its CurrentCategory decides what startLoading and image
		/// downloads do.
		/// </summary>
		Model model = Model.Instance;

		NSIndexPath currentIndexPath;
        NSIndexPath currentIndexPathStats;
        UIActivityIndicatorView activityIndicator;

		static int cellHeight;
		static int expandedCellHeight;
		static int cellMargin;

		/// <summary>
		/// Written by onClickHighscores and read by HighscoreSource; null gives zero rows.
		/// </summary>
		static List<IXTADOR.IxneLio.Shared.Business.CustomApi.HighscoreLevelTopScore> highscoreList = null;

		static int eventHighScoreListSize;
		static int numberOfLiveEvents;

		static string name;

		static bool loggedIn;
		/// <summary>
		/// Only onClickJoin sets it, and only to true; StatsDataSource hides current live event
		/// rows while it is false.
		/// </summary>
		static bool showEventScores = false;

		bool refresh;

		/// <summary>
		/// Filled from statisticsHelper in startLoading and indexed by onClickStatsRow.
		/// </summary>
		static List<CellContent> cells;
		StatisticsHelper statisticsHelper;
		StatsDataSource statisticsDataSource;

		UIBarButtonItem socialBell=null;
		UIBarButtonItem spinner=null;

		void LoadResources ()
		{
			// The int cast happens before dividing, so an 812-point screen gives cellHeight 67,
			// cellMargin 16 and expandedCellHeight 243.
			cellHeight = (int)UIScreen.MainScreen.Bounds.Height / 12;
			cellMargin = cellHeight / 4;
			expandedCellHeight = (int)UIScreen.MainScreen.Bounds.Height * 3 / 10;
			lblJoinTitle.Text = BusinessInformation.GetTranslationByLanguage ("SCORES_JOIN_TITLE");
			lblJoinText.Text = BusinessInformation.GetTranslationByLanguage ("SCORES_JOIN_TEXT");
		}

		/// <summary>
		/// Downloads one profile picture and pushes it into the matching row. "N" means there is no
		/// media. A running download is waited on only until it has sent its request, so downloads
		/// may overlap; each shows the image it fetched.
		/// </summary>
		void BeginDownloadingImage (string media, NSIndexPath indexPath)
		{
			if (media == "N") {
				return;
			}

			if (DownloadTask != null && !DownloadTask.IsCompleted) {
				DownloadTask.Wait ();
			}
			// A row past the current count is skipped, since the table may have shrunk while
			// waiting.
			if (tableViewHighscores.Source.RowsInSection (tableViewHighscores, 0) <= indexPath.Row) {
				return;
			}

			// profileImage is static and shared by all downloads, so the main-thread block shows
			// the image this download fetched rather than profileImage.
			profileImage = null;

			DownloadTask = new Task (async () => {

				// The second argument is 6 for the last row and 3 for the others;
				// ConfigureAwait(false) lets the rest run off the main thread, hence
				// InvokeOnMainThread below.
				var data = await ProfileDownloadService.Instance
					.GetProfileImageFromDjango (media, (indexPath.Row != tableViewHighscores.Source.RowsInSection (tableViewHighscores, 0) - 1) ? 3 : 6).ConfigureAwait (false);

				UIImage image;
				// Only the last row falls back to the bundled nobody image when no data arrives.
				if (indexPath.Row == tableViewHighscores.Source.RowsInSection (tableViewHighscores, 0) - 1 && (data == null || data.Length == 0)) {
					image = ImageHelper.CreateProfileImage (Path.Combine (NSBundle.MainBundle.ResourcePath, @"Content/Banner/nobody.gif"));
				} else {
					image = ImageHelper.CreateProfileImage (data);
				}
				profileImage = image;

				InvokeOnMainThread (() => {
					// The row's cell on screen; none while the row is scrolled away.
					var cell = tableViewHighscores.CellAt (indexPath);
					// In the profile category, row 0 reloads itself and row 8, while other rows
					// only get their image view set; in other categories the row is reloaded.
					if (model.CurrentCategory == PROFILE) {
						if (indexPath.Row == 0) {
							tableViewHighscores.ReloadRows (new NSIndexPath[] { indexPath, NSIndexPath.FromRowSection (8, 0) }, UITableViewRowAnimation.None);
						} else {
							var imageView = (UIImageView)cell?.ViewWithTag (ScoresVC.TAG_IMAGE);
							if (imageView != null)
								imageView.Image = image;
						}
					} else {
						tableViewHighscores.ReloadRows (new NSIndexPath[] { indexPath }, UITableViewRowAnimation.None);
					}

				});
			});
			DownloadTask.Start ();
		}



		[Export ("startLoading")]
		private async void startLoading ()
		{
			// The await lets the tab button's synchronous code finish first, so the category check
			// sees the value set just after this is called.
			await Task<int>.Run (() => 10);
			if (model.CurrentCategory != PROFILE)
				return;

			var result = await new GameStatsService ().GetStatisticsAsync ();
			// On error a toast is shown and the previous statistics table stays as it was.
			if (result.ErrorText != null) {
				MWToast.Show (result.ErrorText, superview: View);
				return;
			}
			name = result.Statistics.Name;
			// An inner helper built from the statistics supplies the Cells for the outer helper,
			// which is tied to the table, user id and this screen.
			statisticsHelper = new StatisticsHelper (tableViewStats, new StatisticsHelper (result.Statistics, name).Cells, Settings.Instance.UserId, this);
			cells = statisticsHelper.Cells;
			statisticsDataSource = new StatsDataSource (statisticsHelper);
			statisticsDataSource.UpdateName (name);
			statisticsDataSource.UpdateProfileImage (UIImage.FromBundle ("ic_avatar_default.png"));
			statisticsDataSource.RowClicked += onClickStatsRow;
			tableViewStats.Source = statisticsDataSource;
			tableViewStats.ReloadData ();
        }

		#endregion

		#region -= event handlers =-

		/// <summary>
		/// A header row (0) offers to join the event scores; an archived challenge or event row opens its archive.
		/// </summary>
		private void onClickStatsRow(object sender, EventArgs e)
        {
			// The sender is the code from StatsDataSource.RowSelected, 0 for rows 0 to 2 and row +
			// 2 otherwise; row 5 arrives as 7, and 7 - 2 gives back index 5.
			var code = int.Parse (sender.ToString ());
			currentIndexPathStats = NSIndexPath.FromRowSection (code == 0 ? 0 : code - 2, 0);
			if (code == 0) {
				viewJoin.Hidden = false;
				return;
			}
			var cell = cells[(int)currentIndexPathStats.Row];
			// Only archived challenge and archived event rows react; the other types do nothing.
			if (cell.Type == CellType.ArchivedLiveChallenge || cell.Type == CellType.ArchivedLiveEvent) {
				var archive = (ArchivedStatsVC)Constants.MainStoryboard.InstantiateViewController ("ArchivedStatsVC");
				archive.ChallengeId = cell.Id.ToString ();
				archive.ChallengeName = cell.Title;
				PresentViewController (archive, true, null);
			}
		}

		void onClickHighscoreRow (object sender, EventArgs e)
		{
			NavigationController.PushViewController (Constants.MainStoryboard.InstantiateViewController ("HighScoreListVC"), true);
		}
		#endregion

		#region -= buttons =- 

		[Action ("onClickHighscores:")]
		async void onClickHighscores (NSObject sender)
		{
			startLoading ();

			// Fetching needs downloaded data and the CheckHighscore rule; otherwise the earlier
			// highscoreList is kept.
			if (await DataStateManager.Instance.GetDataState() == DataState.Downloaded && RuleEngine.Instance.RulesInfo.CheckHighscore)
			{
				var highscoreService = new HighScoreService();

				var highscore = await highscoreService.GetLevelTopScoreList((int)UserIdentity.Instance.GetIdentifier(), UserIdentity.Instance.GetPassword(), UserIdentity.Instance.GetGender, UserIdentity.Instance.GetCountryCode, UserIdentity.Instance.GetRatingType.ToString());
				eventHighScoreListSize = RuleEngine.Instance.RulesInfo.HighscoreListSize;

				if (highscore.Result != ResultCode.OK) {
					
					var alert = UIAlertController.Create(null, "Er is een storing ontdekt in de communicatie. Probeer het later a.u.b. opnieuw.", UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Oke", UIAlertActionStyle.Default, null));
					this.PresentViewController(alert, true, null);
					tableViewHighscores.ReloadData ();
					return;
				}

				// The as cast yields null for any other type, and the table then shows zero rows.
				highscoreList = highscore.Invoke ("data2") as List<HighscoreLevelTopScore>;
			}

			this.currentSelection = HIGHSCORES;

			// Opposite ±27 constants on the two constraints shift the layout toward the chosen
			// tab; the statistics tab flips them.
			this.constraintTable.Constant=27;
			this.constraintStats.Constant=-27;

			View.LayoutIfNeeded();

			viewHighscores.Hidden=false;
			viewStatistics.Hidden=true;
			viewJoin.Hidden=true;

			InvokeOnMainThread (() => this.tableViewHighscores.ReloadData ());
		}

		[Action ("onClickStatistics:")]
		void onClickStatistics (NSObject sender)
		{
			startLoading ();

			this.currentSelection = PROFILE;

			this.constraintTable.Constant=-27;
			this.constraintStats.Constant=27;

			View.LayoutIfNeeded();

			viewHighscores.Hidden=true;
			viewStatistics.Hidden=false;
			viewJoin.Hidden=true;

			InvokeOnMainThread (() => this.tableViewStats.ReloadData ());
		}

		[Action ("onClickJoin:")]
		void onClickJoin(NSObject sender)
		{
			// Acts only for the header row, before event scores are shown, and when API.Backup is
			// off; the reload makes the live event rows count.
			if (currentIndexPathStats.Row == 0 && !showEventScores && !API.Backup) {
				showEventScores = true;

				Tracker.DefaultTracker.Send(DictionaryBuilder.CreateEvent("Statistieken", "ShowEventScores", "", null).Build());

				InvokeOnMainThread(() => this.tableViewStats.ReloadData());

				return;
			}
		}

		#endregion Buttons

		#region -= table source classes =-
		class HighscoreSource : UITableViewSource
		{
			public HighscoreSource()
			{
			}

			/// <summary>
			/// The empty default delegate means invoking never meets a null event; the sender is
			/// the boxed row index.
			/// </summary>
			public static event EventHandler RowClicked = delegate { };
			public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
			{
				RowClicked(indexPath.Row, EventArgs.Empty);
			}

			public override nint RowsInSection (UITableView tableview, nint section) => highscoreList?.Count ?? 0;

			/// <summary>
			/// The last row, after the list's players, is the user's own.
			/// </summary>
			public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
			{
				// Row 8 uses the "CellSummary" prototype, and every other row uses "Cell".
				var cell = tableView.DequeueReusableCell ((indexPath.Row == 8) ? "CellSummary" : "Cell");
				((UILabel)cell.ViewWithTag (TAG_CELL_TITLE)).Text = highscoreList[(int)indexPath.Row].Name;
				((UILabel)cell.ViewWithTag (TAG_CELL_SUBTITLE)).Text = highscoreList[(int)indexPath.Row].Points.ToString ();
				return cell;
			}
		}

		class StatsDataSource : IXTADOR.IxneLio.iOS.StatsDataSource
		{

			StatisticsHelper statisticsHelper;

			public StatsDataSource(StatisticsHelper statisticsHelper) : base(statisticsHelper)
			{
				this.statisticsHelper = statisticsHelper;
			}

			/// <summary>
			/// The events going on, the last rows, show only once the user has chosen to see event scores.
			/// </summary>
			public override nint RowsInSection (UITableView tableview, nint section)
			{
				// With 10 base rows and 2 CurrentLiveEvent cells, 8 rows show until
				// showEventScores is set.
				return base.RowsInSection (tableview, section) - (showEventScores ? 0 : statisticsHelper.Cells.Count (c => c.Type == CellType.CurrentLiveEvent));
			}

			public event EventHandler RowClicked = delegate { };
			public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
			{
				// Rows 0 to 2 all report 0, and later rows report row + 2, which onClickStatsRow
				// undoes.
				if (indexPath.Row <= 2)
				{
					RowClicked(0, EventArgs.Empty);
				}
				else
				{
					RowClicked(indexPath.Row +2, EventArgs.Empty);
				}

			}
		}
		#endregion Table source classes
	}
}
