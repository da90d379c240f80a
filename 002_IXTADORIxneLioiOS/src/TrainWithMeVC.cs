/*
 * Shows the training menu: a fixed "Hop in and squat" row in section 0, then one section per
 * training goal that expands to list its difficulties. Taps are handled by a gesture recognizer on
 * the table rather than by RowSelected. It records the tapped path in the data source's
 * TrainingSections, toggles _currentIndexPath, reloads the table and scrolls so the opened section
 * is visible. RowSelected separately raises RowClicked with section plus row, which presents a
 * TrainingDifficultiesVC or performs the squat segue. ViewDidAppear loads the trainer image and
 * scrolls to a requested difficulty; ViewWillAppear collapses the open section and refreshes the
 * trainer button image.
 */
using Foundation;
using System;
using UIKit;
using IXTADOR.IxneLio.Shared;
using System.Collections.Generic;
using System.Linq;
using IXTADOR.IxneLio.iOS.MobileServices;
using System.Threading.Tasks;
using IXTADOR.IxneLio.iOS.Storyboard;
using System.Net.Http;
using IXTADOR.IxneLio.Shared.Net;

using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Utilities;

namespace IXTADOR.IxneLio.iOS
{
	[Register("TrainWithMeVC")]
	public partial class TrainWithMeVC : UIViewController
    {
        private bool isIP6;
        private bool isIpad;
        private bool isIPP;
        private static UIImageView trainerImageView;
        /// <summary>
        /// Static so that the nested DataSource, which holds no reference to this controller, can
        /// read the model; it is set in ViewDidLoad and all DataSource counts depend on it.
        /// </summary>
        private static Model _model;
        /// <summary>
        /// The path recorded by the last tap, or null when a second tap in the same section has
        /// cleared it.
        /// </summary>
        private NSIndexPath _currentIndexPath;  
        private DataSource _dataSource;
        /// <summary>
        /// Static cache for the trainer image height; 0 means not yet computed, and changing the
        /// trainer resets it to 0.
        /// </summary>
        static int _trainerImageHeight = 0;
        /// <summary>
        /// A value from 1 to the count of all available difficulties makes ViewDidAppear scroll
        /// toward that difficulty; the value is then reset to 0.
        /// </summary>
        public int ScrollToTrainingDifficulty;
        /// <summary>
        /// Set after such a scroll so that the next ViewDidAppear restores the deepest tapped
        /// section instead; cleared after that.
        /// </summary>
        private bool teleportScrolling;

		public TrainWithMeVC(IntPtr handle) : base(handle)
		{
		}

        /// <summary>
        /// Clears the session trainer and the height cache before showing the trainer picker
        /// modally on the given instance.
        /// </summary>
        static void onClickTrainerButton(TrainWithMeVC instance)
        {
            Session.TrainWithMeTrainer = null;
            _trainerImageHeight = 0;
            var controller = Storyboards.iPhoneStoryboard.InstantiateViewController("TrainersVC") as TrainersVC;

          
            instance.PresentModalViewController(controller, true);

        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
			LocalyticsSession.Shared.TagScreen(EventKeyUtils.KeyToStringWithSeperator(
				screenName: Shared.LocalyticsAndFlurryEventNames.TRAINWITHME
			));
            
            LoadResources();
            tableView.SeparatorColor = UIColor.Clear;

            tableView.ContentInset = new UIEdgeInsets(0, 0, 10, 0);

            _model = Model.Instance;
            _dataSource = new DataSource();
            tableView.Source = _dataSource;
            trainerImageView = new UIImageView();
            View.AddSubview(trainerImageView);
            btnTrainerChange.TouchUpInside += onClickTrainerChange;
            btnTutorial.TouchUpInside += onClickTutorial;
            btnUnlock.TouchUpInside += onClickUnlock;
            _dataSource.RowClicked += (sender2, e2) =>
            {
                var args = e2 as RowSelectedEventArgs;
                // The stage is section plus row from RowSelected, so only the section-0 row (0 +
                // 0) performs the squat segue. A goal header at section 2, row 0 gives stage 2,
                // and a difficulty at section 1, row 3 gives stage 4.
                if (args.Stage >= 1)
                {
                    var controller = (UIStoryboard.FromName(iPhoneStoryboard.Constants.TrainingControllerStoryboardName, null).InstantiateViewController("TrainingDifficultiesVC") as TrainingDifficultiesVC);
					controller.Stage = args.Stage;
					controller.IsQuickstart = false;

                    this.PresentModalViewController(controller, false);
                }
                else
                {   
					PerformSegue("ShowSquatSegment", this);
                }
            };

            // CancelsTouchesInView is false, so RowSelected still runs for the same touch that
            // this recognizer handles.
            tableView.AddGestureRecognizer(new UITapGestureRecognizer(recognizer =>
            {
                isIpad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;
                isIP6 = !isIpad && IxneLioScreen.WidthInPixels == 750;
                isIPP = !isIpad && IxneLioScreen.WidthInPixels == 1080;

                // The stored paths of the section recorded by the previous tap are dropped before
                // the new tap is recorded.
                if (_currentIndexPath != null)
                {
                    this._dataSource.TrainingSections.RemoveAll(path => path.Section == _currentIndexPath.Section);
                }

                NSIndexPath pathClicked = tableView.IndexPathForRowAtPoint(recognizer.LocationInView(tableView));
                // Section 0 is the hop-in row. With 3 training goals, only sections 1 to 3 are stored.
                if (pathClicked != null && pathClicked.Section >= 1 && pathClicked.Section < _model.TrainingGoals.Count + 1)
                {
                    // Only add if this is a real training goal row and not the hop in row
                    this._dataSource.TrainingSections.Add(pathClicked);
                }
                // A second tap in the same section clears _currentIndexPath, while the path just
                // added to TrainingSections keeps that section expanded.
                if (_currentIndexPath != null && pathClicked != null && _currentIndexPath.Section == pathClicked.Section)
                {
                    this._currentIndexPath = null;
                }
                else
                {
                    this._currentIndexPath = pathClicked;
                }
                
                tableView.ReloadData();
                if (this._currentIndexPath != null)
                {
                    // Scrolling is needed only when the content is taller than the table.
                    if (this.tableView.ContentSize.Height > this.tableView.Frame.Height)
                    {
                        // If the view height minus the height of the section's first difficulty
                        // row is below the table height, the table scrolls to the end of its
                        // content; for example, 600 - 44 = 556 < 580. Otherwise the tapped row is
                        // brought to the top, less the top inset.
                        if ((this.View.Frame.Height - this.tableView.RectForRowAtIndexPath(NSIndexPath.FromRowSection(1, pathClicked.Section)).Height) < this.tableView.Frame.Height)
                        {
                            this.tableView.SetContentOffset(new CoreGraphics.CGPoint(0, tableView.ContentSize.Height - this.tableView.Frame.Height), true);
                        }
                        else
                        {
                            this.tableView.SetContentOffset(new CoreGraphics.CGPoint(this.tableView.RectForRowAtIndexPath(
                                pathClicked).Location.X, this.tableView.RectForRowAtIndexPath(pathClicked).Location.Y - tableView.ContentInset.Top),
                                true);
                        }
                    }
                }
            }) { CancelsTouchesInView = false });
        }

        /// <summary>
        /// Starts at 70 for screens at least 480 points wide and at 50 otherwise, then becomes 90
        /// when the downloaded image is at least 200 tall; the result is also written to the static
        /// cache. A 375-point width with a 250-tall image gives 50, then 90. If the download
        /// throws, the width-based value stays in the cache.
        /// </summary>
        private async Task<int> GetImageHeight(CoreGraphics.CGSize screenSize, string trainerUrl)
        {
            if (screenSize.Width >= 480)
            {
                _trainerImageHeight = 70;
            }
            else
            {
                _trainerImageHeight = 50;
            }
            
            HttpClient client = new HttpClient();
            var data = await client.GetByteArrayAsync(trainerUrl).ConfigureAwait(false);

            if (data != null)
            {
                UIImage image = new UIImage(Foundation.NSData.FromArray(data));

                if (image.Size.Height >= 200)
                {
                    _trainerImageHeight = 90;
                }
            }
            return _trainerImageHeight;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

			// The trainer change button is hidden only when the current identity is a
			// DefaultIdentity.
			if (_model.CurrentProfileManager.CurrentIdentity is DefaultIdentity)
			{
				btnTrainerChange.Hidden = true;
			}
			else
			{
				btnTrainerChange.Hidden = false;
			}

			Session.TimeStartedSeconds = NSDate.Now;

            // Load trainer image with loading image while it retrieves the image
            if (Session.TrainWithMeTrainer != null)
            {
                tableView.ScrollEnabled = true;
                btnTrainerChange.Enabled = true;

                var size = UIScreen.MainScreen.Bounds.Size;

                // When the height cache is 0, the height task is started first. In both branches a
                // loader image shows until the trainer image arrives, and a failed download puts
                // the loader back.
                if (_trainerImageHeight == 0)
                {
                    Task<int> imageHeight = null;
                    // Wait returns once GetImageHeight has returned its task, not when the
                    // download ends; the height reaches the cache later.
                    Task.Run(async () =>
                    {
                        imageHeight = GetImageHeight(size, Session.TrainWithMeTrainer.ImageURL);
                    }).Wait();
                    
                    trainerImageView.Image = UIImage.FromFile("Images/loader.gif");

                   
                    Task.Run(async () =>
                    {
                        try
                        {
                            HttpClient client = new HttpClient();
                            var data = await client.GetByteArrayAsync(Session.TrainWithMeTrainer.ImageURL).ConfigureAwait(false);

                            if (data != null)
                            {
                                UIImage image = new UIImage(Foundation.NSData.FromArray(data));
                                // The download finishes on a pool thread because of
                                // ConfigureAwait(false), so the image view is updated through
                                // InvokeOnMainThread.
                                InvokeOnMainThread(() => trainerImageView.Image = image);
                            }
                        }
                        catch
                        {
                            InvokeOnMainThread(() => trainerImageView.Image = UIImage.FromFile("Images/loader.gif"));
                        }
                    });
                }
                else
                {
                    trainerImageView.Image = UIImage.FromFile("Images/loader.gif");

                    
                    Task.Run(async () =>
                    {
                        try
                        {
                            HttpClient client = new HttpClient();
                            var data = await client.GetByteArrayAsync(Session.TrainWithMeTrainer.ImageURL).ConfigureAwait(false);

                            if (data != null)
                            {
                                UIImage image = new UIImage(Foundation.NSData.FromArray(data));
                                InvokeOnMainThread(() => trainerImageView.Image = image);
                            }
                        }
                        catch
                        {
                            InvokeOnMainThread(() => trainerImageView.Image = UIImage.FromFile("Images/loader.gif"));
                        }
                    });
                }
			}

			 // Walks through the difficulties goal by goal: rowCounter moves within
			 // TrainingGoals[sectionCounter] by 2 in the first goal and by 1 later, and moving to
			 // the next goal uses up one step. With 3 difficulties in goal 0 and a value of 3,
			 // rowCounter goes from 1 to 3, then equals the count, so sectionCounter becomes 1 and
			 // the table scrolls to row 0 of section 1.
			 if (ScrollToTrainingDifficulty >= 1 && ScrollToTrainingDifficulty <= Model.Instance.AllAvailableTrainingDifficulties.Count)
            {
                int unlockCounter = ScrollToTrainingDifficulty - 1;
                int sectionCounter = 0;
                int rowCounter = 1;
                while (unlockCounter > 0)
                {
                    if (Model.Instance.TrainingGoals.ToList()[sectionCounter].AvailableTrainingDifficulties.Count - rowCounter != 0)
                    {
                        if (sectionCounter == 0)
                        {
                            rowCounter += 2;
                        }
                        else
                        {
                            rowCounter += 1;
                        }
                        unlockCounter -= 1;
                    }
                    else
                    {
                        rowCounter = 1;
                        if (sectionCounter == 0)
                        {
                            rowCounter += 1;
                        }
                        sectionCounter += 1;
                        unlockCounter -= 1;
                    }
                }


                // The scroll happens only when the content is taller than the table, but both
                // flags below are reset either way.
                if (this.tableView.ContentSize.Height > this.tableView.Frame.Height)
                {
                    this.tableView.SetContentOffset(new CoreGraphics.CGPoint(this.tableView.RectForRowAtIndexPath(
                        NSIndexPath.FromRowSection(0, sectionCounter)).Location.X, this.tableView.RectForRowAtIndexPath(NSIndexPath.FromRowSection(0, sectionCounter)).Location.Y), true);
                }
                ScrollToTrainingDifficulty = 0;
                teleportScrolling = true;
            }
            else if (teleportScrolling)
            {
                // The last stored path by section and then row, that is, the deepest tapped one.
                var indexPath = this._dataSource.TrainingSections.OrderBy(path => path.Section).ThenBy(path => path.Row).LastOrDefault();
                // The stored path is used only when there is one and it is a section header row
                // inside the goal sections.
                if (indexPath != null && indexPath.Row == 0 && indexPath.Section > 0 && indexPath.Section <= _model.TrainingGoals.Count)
                {
                    if (this.tableView.ContentSize.Height > this.tableView.Frame.Height)
                    {
                        this.tableView.SetContentOffset(new CoreGraphics.CGPoint(this.tableView.RectForRowAtIndexPath(
                            indexPath).Location.X, this.tableView.RectForRowAtIndexPath(indexPath).Location.Y - tableView.ContentInset.Top), true);
                    }
                }
                teleportScrolling = false;
            }
        }

		public override async void ViewWillAppear(bool animated)
		{
            // Collapses the section opened by the last tap and forgets it before the screen shows
            // again.
            if (this._currentIndexPath != null)
            {
                this._dataSource.TrainingSections.RemoveAll(path => path.Section == _currentIndexPath.Section);
            }
			this._currentIndexPath = null;

			
			var image = btnTrainerChange.GetImageForState(UIControlState.Normal);
			// The trainer button image is downloaded again when it is missing or its Description
			// differs from the trainer URL. The old image stays until the download completes, and
			// stays when it fails.
			if (image == null || !string.Equals(image.Description, Mission.Trainer.ImageURL))
			{
				var req = new HttpRequester();
				var t = req.GetByteArrayAsync(Session.CurrentMission.Trainer.ImageURL);
                // WhenAny on a single task waits for it to end without rethrowing its exception;
                // Status then separates success from a fault or a cancel.
                await Task.WhenAny(t);
                if (t.Status == TaskStatus.RanToCompletion)
                    btnTrainerChange.SetImage(UIImage.LoadFromData(NSData.FromArray(t.Result)), UIControlState.Normal);
			}
		}

        void LoadResources()
		{
            // Training here only refers to Hop In And Squat
			this.Title = Shared.GameText.GameTexts.Instance.Mode_Training;
		}

		[Outlet]
		UITableView tableView { set; get; }

        void ReleaseDesignerOutlets()
        {
        }

		void onClickTrainerChange(object sender, EventArgs e)
		{
			_trainerImageHeight = 0;
			var controller = Storyboards.iPhoneStoryboard.InstantiateViewController("TrainersVC") as TrainersVC;
			PresentModalViewController(controller, true);
		}

        void onClickUnlock(object sender, EventArgs e)
        {
            NavigationController.PushViewController(Storyboards.iPhoneStoryboard.InstantiateViewController("UnlockMonthSelectorVC"), true);
        }

        void onClickTutorial(object sender, EventArgs e)
        {
            NavigationController.PushViewController(Storyboards.iPhoneStoryboard.InstantiateViewController("VideoVC"), true);
        }


        /// <summary>
        /// Builds the rows from the static _model; a goal section counts as expanded when any path
        /// in TrainingSections has its section number.
        /// </summary>
        class DataSource : UITableViewSource
		{
            bool isIpad;
            public List<NSIndexPath> TrainingSections;
			int _cellHeight;
			int _cellHeaderHeight;
			int _cellFreeHeight;
			int _textWidth;
			int _textX;
			int _titleFontsize;
			int _headerFontsize;
			int _freeFontSize;
			int _descriptionFontsize;


			const int TAG_THUMBNAIL = 100;
			const int TAG_LOCKED = 101;
			const int TAG_FREE = 102;
			const int TAG_TITLE = 103;
			const int TAG_DESCRIPTION = 104;
			const int TAG_HEADER = 105;
			const int TAG_SEPARATOR = 106;
            const int TAG_FIRST_HEADER = 107;

            public DataSource()
            {
                TrainingSections = new List<NSIndexPath>();
            }

            public override nint NumberOfSections(UITableView tableView)
            {
                // Section 0 is the hop-in row; goal i (counted from 0) is section i + 1.
                return 1 + _model.TrainingGoals.Count;
            }

            public override nint RowsInSection(UITableView tableview, nint section)
            {
                // Section 0 and collapsed goals show one row; an expanded goal adds one row per
                // difficulty, so a goal with 4 difficulties shows 5 rows.
                if (section == 0 || !TrainingSections.Any(indexPath => indexPath.Section == section))
                {
                    return 1;
                }
                return 1 + _model.TrainingGoals[(int)section - 1].AvailableTrainingDifficulties.Count;
            }

            public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
            {
                // A new cell is created for every row; cells are not reused.
                var cell = new UITableViewCell(UITableViewCellStyle.Default, "TrainingCell");
                if (indexPath.Section == 0)
                {
                    cell.Tag = TAG_FIRST_HEADER;
                    cell.TextLabel.Text = "Hop in and squat";
                }
                else if (indexPath.Row == 0)
                {
                    cell.Tag = TAG_HEADER;
                    cell.TextLabel.Text = _model.TrainingGoals[(int)indexPath.Section - 1].Title;
                }
                else
                {
                    cell.Tag = TAG_TITLE;
                    // Row r of an expanded goal shows difficulty r - 1, because row 0 is the goal
                    // header.
                    cell.TextLabel.Text = _model.TrainingGoals[(int)indexPath.Section - 1].AvailableTrainingDifficulties[(int)indexPath.Row - 1];
                }
                return cell;
            }


			/// <summary>
			/// Starts with an empty handler, so raising it works even with no subscriber.
			/// </summary>
			public event EventHandler RowClicked = (sender, e) => { };


			public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
			{
				tableView.DeselectRow(indexPath, true);
				if (RowClicked != null)
				{
					// Different paths can give the same stage: section 1, row 2 and section 2, row
					// 1 both give 3.
					RowClicked(this, new RowSelectedEventArgs(indexPath.Section + indexPath.Row));
				}
			}
		}
    }
}
