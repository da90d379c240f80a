/*
 * Shows a Twitter feed held by GameCenter.Instance: section 0 is a single account row and section
 * 1 has one row per tweet. When GameCenter has not fetched the feed yet, ViewDidAppear starts the
 * fetch through the exported startLoading selector and reloads the table when it ends. Tweet
 * photos are fetched on demand by BeginDownloadingImage into a static cache keyed by URL, which
 * later instances of this screen reuse. A request made while another download is running is
 * chained after it with ContinueWith, and each finished image reloads its section on the main
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.iOS.MobileServices;
using IXTADOR.IxneLio.Shared.Business.GameCenter.Model;
using IXTADOR.IxneLio.Shared.Net;
using IXTADOR.IxneLio.Shared.Utilities;
using UIKit;
using TwitterFeed = IXTADOR.IxneLio.Shared.Business.NewsFeed;

namespace IXTADOR.IxneLio.iOS
{
	[Register("TwitterVC")]
	public class TwitterVC : UIViewController
	{
		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "model", Justification = "Disposed within the DataSource class.")]
		Model model;
		static List<TwitterFeed> twitterFeed;
		static Dictionary<string, UIImage> images = new Dictionary<string, UIImage>();
		static UIImage profileImage;
		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "downloadtask", Justification = "Disposing of object here would throw exceptions.")]
		static Task DownloadTask { set; get; }
		UIActivityIndicatorView activityIndicator;

		const int TAG_HEADER_IMAGE = 100;
		const int TAG_HEADER_NAME = 101;
		const int TAG_HEADER_HANDLE = 102;

		const int TAG_IMAGE = 101;
		const int TAG_MESSAGE = 102;
		const int TAG_PHOTO = 103;
		const int TAG_DATE = 104;
		const int TAG_SEPARATOR = 105;

		public TwitterVC(IntPtr handle) : base(handle)
		{
			
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			this.Title = Shared.GameText.GameTexts.Instance.Profile_Twitter_ScreenTitle;

			this.activityIndicator = Shared.Utilities.ViewStandardizationHelper.CreateActivityIndicatorView();

			tableView.Source = new TwitterVC.DataSource(this);
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			if (!GameCenter.Instance.HasFetchedTwitterFeed)
			{
				// PerformSelector with a delay of 0 runs startLoading on a later run-loop pass,
				// after ViewDidAppear has returned.
				this.PerformSelector(new ObjCRuntime.Selector("startLoading"), null, 0.0f);
			}
		}

		[Export("startLoading")]
        private async void startLoading()
		{
			await GameCenter.Instance.UpdateTwitterFeed();
			this.tableView.ReloadData();
		}

		void BeginDownloadingImage(string media, NSIndexPath indexPath)
		{
			// A download starts at once only when none is running; otherwise it is chained after
			// the current one.
			if (DownloadTask == null || DownloadTask.IsCompleted)
			{
				DownloadTask = Task.Run(async () =>
				{
					HttpRequester httpRequester = new HttpRequester();
					var data = await httpRequester.GetByteArrayFromUri(media);
					{
                        UIImage image = new UIImage(Foundation.NSData.FromArray(data));
						if (image != null)
						{
                            // A null index path marks the account picture, which goes to
                            // profileImage and reloads section 0; any other path stores a tweet
                            // photo and reloads that path's section.
                            if (indexPath == null)
							{
								profileImage = image;

                                this.BeginInvokeOnMainThread(() =>
								{							
                                    using (var pool = new NSAutoreleasePool())
                                    {
                                        tableView.ReloadSections(NSIndexSet.FromIndex(0), UITableViewRowAnimation.None);
                                    }
								});
							}
							else
							{
                                this.BeginInvokeOnMainThread(() =>
                                {
									using(var pool = new NSAutoreleasePool())
                                    {
                                        // Only the first image stored for a URL is kept; the
                                        // cache is changed on the main thread, which reads it.
                                        if (!images.ContainsKey(media))
                                        {
                                            images[media] = image;
                                        }
										tableView.ReloadSections(NSIndexSet.FromIndex(indexPath.Section), UITableViewRowAnimation.None);
                                    
                                    }
								});
                            }
                        }

					}
				});

			}
			else
			{
				// The continuation only starts the callback-based request; the photo is stored and
				// its section reloaded when the callback runs on the main thread. Here the cache
				// is checked before decoding, so a URL that is already cached is neither decoded
				// nor reloaded.
				DownloadTask = DownloadTask.ContinueWith(prevTask =>
				{

					HttpRequester httpRequester = new HttpRequester();
					httpRequester.GetByteArrayFromUri(media, data =>
					{
						InvokeOnMainThread(delegate
						{
							using(var pool = new NSAutoreleasePool()) {
								if (indexPath == null)
								{
									UIImage image = new UIImage(NSData.FromArray(data));
									profileImage = image;
									tableView.ReloadSections(NSIndexSet.FromIndex(0), UITableViewRowAnimation.Fade);
								}
								else
								{
									if (!images.ContainsKey(media))
									{
										UIImage image = new UIImage(NSData.FromArray(data));
										images[media] = image;
										tableView.ReloadSections(NSIndexSet.FromIndex(indexPath.Section), UITableViewRowAnimation.Fade);
									}
								}

							}
						});
					});
				});
			}

		}
		private void loadResources()
		{
			activityIndicator = Shared.Utilities.ViewStandardizationHelper.CreateActivityIndicatorView();
		}

		[Outlet]
		UITableView tableView { set; get; }

		void ReleaseDesignerOutlets()
		{
		}

		void onClickProfile(object sender, EventArgs e)
		{
			PerformSegue("ShowTwitterProfile", null);
		}

		class DataSource : UITableViewSource
		{
			int _topMargin = 5;
			int _dateTopMargin = 4;
			int _dateHeight;
			int _dateBottomMargin = 4;
			float _titleFontSize;
			float _messageFontSize;
			float _smallFontSize;
			float _dateFontSize;
			int _textWidth;
			int _photoMargin;
			float _lineHeight;
			public DataSource(TwitterVC controller)
			{
				this.Controller = controller;
			}
			TwitterVC Controller { set; get; }

			public override nint NumberOfSections(UITableView tableView) => 2;

			/// <summary>
			/// Section 0 is the account of the feed, section 1 its tweets.
			/// </summary>
			public override nint RowsInSection(UITableView tableview, nint section) => GameCenter.Instance.TwitterFeed == null ? 0 : section == 0 ? 1 : GameCenter.Instance.TwitterFeed.Count;

			public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
			{
				var feed = GameCenter.Instance.TwitterFeed;
				var cell = new UITableViewCell(UITableViewCellStyle.Subtitle, "tweet");
				if (indexPath.Section == 0)
				{
					// The account row takes its name and handle from the first tweet, and its
					// labels stay empty when the feed has no tweets. A null feed never reaches
					// this point, because RowsInSection then returns 0.
					cell.TextLabel.Text = feed.Count > 0 ? feed[0].Name : null;
					cell.DetailTextLabel.Text = feed.Count > 0 ? feed[0].Handle : null;
					cell.ImageView.Image = profileImage;
					return cell;
				}
				var tweet = feed[(int)indexPath.Row];
				cell.TextLabel.Text = tweet.Message;
				cell.DetailTextLabel.Text = tweet.Date;
				// A tweet photo that is not cached yet starts a download; the row shows no image
				// until its section is reloaded.
				if (!string.IsNullOrEmpty(tweet.Media))
				{
					if (images.TryGetValue(tweet.Media, out var photo))
						cell.ImageView.Image = photo;
					else
						Controller.BeginDownloadingImage(tweet.Media, indexPath);
				}
				return cell;
			}

			public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
			{
				return;
			}

		}
	}
}
