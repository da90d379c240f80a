/*
 * Lists tutorial stories in a table and puts a count badge on the navigation bar while the screen
 * is visible. The story list is static so the nested DataSource can read it; ViewDidLoad rebuilds
 * it with one story parsed from the overview JSON resource and set to play the introduction video.
 */
namespace IXTADOR.IxneLio.iOS
{
	using CoreGraphics;
	using Foundation;
	using Newtonsoft.Json;
	using IXTADOR.IxneLio.Shared.Business;
	using System;
	using System.Collections.Generic;
	using UIKit;

	[Register("VideoVC")]
	public class VideoVC : UIViewController
	{
		private const int TAG_ICON = 100;
		private const int TAG_TOPLINE = 101;
		private const int TAG_BOTTOMLINE = 102;
		private const int TAG_TITLE = 103;
		private const int TAG_TEXT = 104;

		private static List<StoryVO> StoryList;

		private ButtonBadge badge;

		public VideoVC(IntPtr handle) : base(handle)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			CreateStoryList();
			tableView.Source = new DataSource();
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			LoadResources();
		}

		public override void ViewWillDisappear(bool animated)
		{
			base.ViewWillDisappear(animated);

			// Removed here because LoadResources adds a new badge on every appearance.
			badge?.RemoveFromSuperview();
		}

		private static void CreateStoryList()
		{
			StoryList = new List<StoryVO>();

			StoryVO story = new StoryVO(JsonConvert.DeserializeObject<ParsedStoryVO>
				(IXTADOR.IxneLio.Shared.Business.StoryResources.OVERVIEW));
			story.Video = "introduction";
			StoryList.Add(story);
		}

		private void LoadResources()
		{
			this.NavigationItem.Title = GameStrings.Get("TUTORIAL");

			badge = new ButtonBadge(225, 19, BoardVC.HideVideoLearning);
			// A zero count keeps the badge hidden; the Frame set next replaces the one Refresh
			// computed from 225 and 19.
			badge.Count = 0;
			badge.Frame = new CGRect(10, 4.3, 40, 36);
			this.NavigationController.NavigationBar.AddSubview(badge);
		}

		[Outlet]
		UITableView tableView { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (tableView != null)
			{
				tableView.Dispose();
				tableView = null;
			}
		}

		private class DataSource : UITableViewSource
		{
			private int _titleFontSize;
			private int _textFontSize;
			private int _topMarginTitle;
			private int _topMarginText;
			private int _bottomMarginText;
			private int _textWidth;
			private const float _lineHeight = 1.15f;

			public DataSource()
			{
			}

			/// <summary>
			/// One row per story, so one row with the list CreateStoryList builds.
			/// </summary>
			public override nint RowsInSection(UITableView tableview, nint section) => StoryList.Count;

			public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
			{
				// A new cell is built for every row instead of being dequeued; ShowIn fills it
				// from the story.
				var cell = new UITableViewCell(UITableViewCellStyle.Subtitle, "Story");
				StoryList[(int)indexPath.Row].ShowIn(cell);
				return cell;
			}
		}
	}
}
