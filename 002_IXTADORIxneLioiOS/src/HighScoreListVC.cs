/*
 * High-score table. After the screen appears, LoadResources shows a spinner and fills a list: the
 * normal ranking, from a memory cache or HighScoreService, or the event's competition ranking
 * while an event is active. The lists and the event flag are static, so a later visit reuses a
 * loaded list without asking the service again, and the nested DataSource reads them to build
 * rows. Each path that loads or reuses a list ends in LoadItems, which stops the spinner and
 * installs the data source.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Foundation;
using CoreGraphics;
using UIKit;
using Xamarin;

using IXTADOR.IxneLio.Shared.Business.CustomApi;
using IXTADOR.IxneLio.Shared.Business2;
using GoogleAnalytics;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;

namespace IXTADOR.IxneLio.iOS
{
    [Register ("HighScoreListVC")]
    public partial class HighScoreListVC : UIViewController
    {
        Model model;
		/// <summary>
		/// Static: kept for the app's lifetime and shared with DataSource; null means not loaded
		/// yet.
		/// </summary>
		static List<HighscoreUser> highscoreList;
		static List<HighscoreOverallUser> highscoreOverallList;
		static UIImage placeholderLarge;
		static UIImage placeholder;
		/// <summary>
		/// Decides which list LoadResources loads and DataSource displays.
		/// </summary>
		static bool eventActive;
		UIActivityIndicatorView activityIndicator;
		const int TAG_LEADER_IMAGE = 100;
		const int TAG_LEADER_TITLE = 101;
		const int TAG_LEADER_NAME = 102;
		const int TAG_LEADER_POINTS = 103;
		const int TAG_LEADER_COUNTRY = 104;
		const int TAG_LEADER_DIAMOND = 105;

		/// <summary>
		/// Tags of the labels in the "Cell" prototype that GetCell fills.
		/// </summary>
		const int TAG_POSITION = 100;
		const int TAG_IMAGE = 101;
		const int TAG_NAME = 102;
		const int TAG_POINTS = 103;
		const int TAG_COUNTRY = 104;
		const int TAG_DIAMOND = 105;

		static int eventHighScoreListSize;

		public HighScoreListVC (IntPtr handle) : base (handle)
        {
        }

        public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			this.EdgesForExtendedLayout = UIRectEdge.None;
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			// Google analytics
			var tracker = GA.SharedTracker;
			tracker.ScreenName = "Highscore page";
			tracker.Send(DictionaryBuilder.CreateScreenView().Build());
			startLoading();
		}

		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear(animated);

            Title = "";
		}

		[Export("startLoading")]
		async void startLoading () {
			// The short await lets ViewDidAppear return before the loading work starts.
			await Task.Delay(10);

			LoadResources();
		}

        private void LoadResources() {
			// Called on both the success and the failure paths, so the spinner stops either way; a
			// null list then gives zero rows.
			Action LoadItems = () => {
				activityIndicator.StopAnimating();
				Utility.SetLoading (false, this, activityIndicator);
				tableView.Source = new DataSource (this);
				tableView.ReloadData();
			};

			activityIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.White);
			activityIndicator.Frame = new CGRect ((this.View.Frame.Width / 2) - 15, (this.View.Frame.Height / 2) - 15, 30, 30);
			Utility.SetLoading (true, this, activityIndicator);

			LocalStorageFile localStorageFile = null;
			model = new Model();

			eventActive = GlobalFunctions.isEventActive (model.getData (), UIScreen.MainScreen.Bounds.Height, UIScreen.MainScreen.Bounds.Width);

			if(eventActive == false) {
				if (model.workingDocsDir + Constants.LocalStorageFilePath != null) {
					localStorageFile = (LocalStorageFile)model.getData ();

					HighscoreList highscoreListVO = new HighscoreList ();

					// Only an empty cache triggers a load, and the request runs after
					// Model.getLocalStorage calls back.
					if (highscoreList == null) {
						highscoreListVO.Id = localStorageFile.Id;
						highscoreListVO.SessionValue = localStorageFile.SessionValue;

						Action save = delegate {
							HandleHighscoreList getHighscoreList = new HandleHighscoreList ();

							// A cached result is used as it is; ranks are numbered only on the
							// service path below.
							CacheItem<HighscoreListResult> highscoreCache = getHighscoreList.getItemsFromMemory();

							if (highscoreCache != null)
							{
								highscoreList = getHighscoreList.ConvertResultCache(highscoreCache);
								LoadItems();
							} else {
								HighScoreService highScoreService = new HighScoreService();
								highScoreService.getHighscoreListAsync(highscoreListVO, () =>
								{
									if(highScoreService.Result != null) {
										highscoreList = getHighscoreList.ConvertResultCache(highScoreService.Result);

										if (highscoreList != null && highscoreList.Count > 0) {
											// Ranks are 1-based text: the first entry gets "1" and
											// the tenth "10".
											for(int i=0; i<highscoreList.Count; i++) {
												highscoreList[i].Rank = (i+1).ToString();
											}
										}

										LoadItems ();
									} else {
										// The no-internet message appears only when no list was
										// ever loaded.
										if (highscoreList == null) {
											//Connection problem
											Utility.ShowMessageBox (BusinessInformation.GetTranslationByLanguage ("WARNING_NO_INTERNET_TITLE"), BusinessInformation.GetTranslationByLanguage ("WARNING_NO_INTERNET_TEXT"), this);
										}

										LoadItems ();
									}
								});
							}
						};
						model.getLocalStorage (save);
					} else {
						LoadItems ();
					}
				}
			} else {
				HighscoreEvent highscoreEventVO = new HighscoreEvent ();

				if (highscoreOverallList == null) {
					LocalStorageFile localStorageFileVO = (LocalStorageFile)model.getData();
					highscoreEventVO.EventId = localStorageFileVO.EventId;
					highscoreEventVO.VerificationToken = localStorageFileVO.VerificationToken;

					Action save = delegate {
						HighScoreService highScoreService = new HighScoreService ();
						highScoreService.getHighscoreCompetitionListAsync (highscoreEventVO, () => {
							if (highScoreService.Result != null)
							{
								highscoreOverallList = highScoreService.Result;

								if (highscoreOverallList != null && highscoreOverallList.Count > 0) {
									for (int i = 0; i < highscoreOverallList.Count; i++) {
										highscoreOverallList [i].Rank = (i + 1).ToString();
									}
								}

								// The event list's size is kept in a static field.
								eventHighScoreListSize = highscoreOverallList.Count;
								LoadItems ();
							} else {
								if (highscoreOverallList == null) {
									//Connection problem
									Utility.ShowMessageBox (BusinessInformation.GetTranslationByLanguage ("WARNING_NO_INTERNET_TITLE"), BusinessInformation.GetTranslationByLanguage ("WARNING_NO_INTERNET_TEXT"), this);
								}

								LoadItems ();
							}
						});
					};
					model.getLocalStorage (save);
				} else {
					LoadItems ();
				}
			}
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

		/* TABLE DATA SOURCE */
		private partial class DataSource : UITableViewSource {
			HighScoreListVC controller { get; set; }

			public DataSource (HighScoreListVC controller)
			{
				this.controller = controller;
			}

			public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
			{
			}

			/// <summary>
			/// Picks the list for the current mode; a null list gives 0 rows.
			/// </summary>
			public override nint RowsInSection (UITableView tableview, nint section) => (eventActive ? highscoreOverallList?.Count : highscoreList?.Count) ?? 0;

			public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
			{
				// Relies on a prototype cell with the identifier "Cell" that holds labels with the
				// tag values above.
				var cell = tableView.DequeueReusableCell ("Cell");
				var row = (int)indexPath.Row;
				((UILabel)cell.ViewWithTag (TAG_POSITION)).Text = eventActive ? highscoreOverallList[row].Rank : highscoreList[row].Rank;
				((UILabel)cell.ViewWithTag (TAG_NAME)).Text = eventActive ? highscoreOverallList[row].Name : highscoreList[row].Name;
				((UILabel)cell.ViewWithTag (TAG_POINTS)).Text = (eventActive ? highscoreOverallList[row].Points : highscoreList[row].Points).ToString ();
				((UILabel)cell.ViewWithTag (TAG_COUNTRY)).Text = eventActive ? highscoreOverallList[row].Country : highscoreList[row].Country;
				return cell;
			}
		}
    }
}
