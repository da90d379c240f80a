/*
 * Shows archived game statistics in a table and offers a back button. On first load it installs
 * the back button and an initial table source. Each time the view appears, startLoading fetches
 * archived statistics in the background. Back on the main thread, it wraps them with the signed-in
 * user's email in a StatisticsHelper, swaps in a new table source and reloads the table.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using Chess;
using CoreGraphics;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using System.Threading.Tasks;

namespace IXTADOR.IxneLio.iOS
{
	[Register("ArchivedStatsVC")]
	public class ArchivedStatsVC : UIViewController
	{
		public string ChallengeId;
		public string ChallengeName;
		public static string Name;
		
		bool isOnBehalfOf;
		static List<CellContent> cells;
		UIActivityIndicatorView activityIndicator;
		Model model;
		StatisticsHelper statisticsHelper;

		// iOS specific
		public ArchivedStatsVC(IntPtr handle) : base(handle)
		{
		}

		public string userId { get; set; }
      
		public override void ViewDidLoad()
		{
			model = Model.Instance;
			base.ViewDidLoad();
			if (cells == null)
				LoadResources();
            // statisticsHelper is only assigned inside startLoading's main-thread callback, so
            // this first source is built from whatever the field holds before any fetch has
            // finished.
            tableViewStats.Source = new StatsDataSource(statisticsHelper); 
		}
       
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Runs on every appearance, so the table is fetched again each time the screen is
            // shown.
            startLoading();
        }            

		[Export("startLoading")]
		void startLoading()
		{
			try {
				// The service call runs off the main thread so the await does not block the UI.
				var task = Task.Run(async () => {
					var gameStatsService = new GameStatsService();
					var result = await gameStatsService.GetArchivedStatisticsAsync(2);
                    // UIKit objects must be touched on the main thread, so the helper, the new
                    // source and the reload are all done inside this callback.
                    InvokeOnMainThread(() => {
							statisticsHelper = new StatisticsHelper(result.Statistics, Model.Instance.UserInfo.Email);
							var source = new StatsDataSource(statisticsHelper);
							tableViewStats.Source = source; 
							tableViewStats.ReloadData();
					});
				});
			} catch (Exception ex) {
				// No internet connection handled on backend
				Console.WriteLine("startLoading() caughed exception: "+ex.Message);
			}
		}

		void LoadResources()
		{
			NavigationItem.LeftBarButtonItem = new UIBarButtonItem(BusinessInformation.GetTranslationByLanguage("BUTTON_BACK"), UIBarButtonItemStyle.Plain, OnClickBack);
		}

		[Outlet]
		UITableView tableViewStats { get; set; }

		void ReleaseDesignerOutlets()
		{}

		void OnClickBack(object sender, EventArgs e)
		{
			// The screen is presented modally, so going back dismisses it rather than popping a
			// navigation stack.
			this.DismissViewController(true, null);
		}

		// This handles the stats cell laout
		private class StatsDataSource : IXTADOR.IxneLio.iOS.StatsDataSource
		{
			StatisticsHelper statisticsHelper;
			public StatsDataSource() : base(null) {}
			public StatsDataSource(StatisticsHelper statisticsHelper) : base(statisticsHelper)
			{
				this.statisticsHelper = statisticsHelper; 
			}
		}
	}
}
