/*
 * Shows a news list in a table backed by static fields that every NewsVC instance shares. On each
 * appearance, startLoading puts a spinner in the navigation bar and, only while the static feed is
 * null, fetches the feed from NewsService with the key "tw". Finish then removes the spinner and
 * reloads the table. The nested DataSource reads that feed for rows and cells. It takes images
 * from the static cache by media URL, or starts a download that decodes the bytes on the main
 * thread, stores the image and reloads the row. Selecting a row opens the item's link through the
 * application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Business2;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    [Register("NewsVC")]
    public partial class NewsVC : UIViewController
    {
        private Model model;
        const int TAG_IMAGE = 101;
        const int TAG_MESSAGE = 102;
        const int TAG_PHOTO = 103;
        const int TAG_DATE = 104;
        const int TAG_SEPARATOR = 105;

        UIActivityIndicatorView activityIndicator;
        /// <summary>
        /// Null until the first fetch completes; later appearances reuse it without fetching again.
        /// </summary>
        static List<NewsFeed> twitterFeed;
        /// <summary>
        /// Decoded images keyed by media URL; only bytes that decode to an image are stored.
        /// </summary>
        static Dictionary<string, UIImage> images = new Dictionary<string, UIImage>();
        /// <summary>
        /// Set to the bundled placeholder for media starting with "profile", or to a downloaded
        /// image whose URL contains "/profile".
        /// </summary>
        static UIImage profileImage;

        public NewsVC(IntPtr handle) : base(handle)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.BackgroundColor = ColorHelper.UIColorFromRGB(ColorHelper.BlackAlt);
            tableView.BackgroundColor = ColorHelper.UIColorFromRGB(ColorHelper.ColorBgGray000);
            tableView.Source = new DataSource(this);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            
            // Start the loading animation
            startLoading();
        }
        
        /// <summary>
        /// Creates a new spinner on each call. StartNew with an async lambda yields a task of a
        /// task; Unwrap completes when GetNews finishes, so Finish runs after twitterFeed is
        /// assigned. The continuation also runs on failure, leaving twitterFeed null, so the table
        /// shows no rows and the next appearance fetches again.
        /// </summary>
        [Export("startLoading")]
        private void startLoading()
        {
            var service = ChessApp.GetInstance<NewsService>();
            
            try
            {
                this.activityIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.White);
                this.activityIndicator.StartAnimating();
                this.NavigationItem.SetRightBarButtonItem(new UIBarButtonItem(activityIndicator), true );
                if (twitterFeed == null)
                {
                    // Starting the process to retrieve the latest twitter feed
                    var task = Task.Factory.StartNew(async () => twitterFeed = await service.GetNews("tw"));
                    task.Unwrap().ContinueWith(t =>
                    {
                        BeginInvokeOnMainThread(Finish);
                    });
                }
                else
                {
                    Finish();
                }
                  
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                // Finish is posted so the spinner is removed even when starting the request
                // throws.
                BeginInvokeOnMainThread(Finish);
            }
        }
        
        private void BeginDownloadingImage(string media, NSIndexPath indexPath)
        {
            if (images.ContainsKey(media) && images[media].Size.Width > 0)
            {
                this.tableView.LoadCell(indexPath);
            }
            else if (media.IndexOf("profile") == 0)
            {
                profileImage = UIImage.FromFile("../Assets/Content/match24profile.png");
                this.tableView.LoadCell(indexPath);
            }
            else
            {
                // The first task only passes media through; the continuation blocks a pool thread
                // on the download.
                Task.Factory.StartNew(() => media).ContinueWith(prevTask =>
                {
                    var img = GetImageFromTwitterSync(prevTask.Result);
                    
                    BeginInvokeOnMainThread(() =>
                    {
                        // Missing data or bytes that are no image are not kept, so the image is
                        // tried again later.
                        if (img == null || img.Length == 0)
                            return;
                        var image = UIImage.FromData(NSData.FromArray(img));
                        if (image == null)
                            return;

                        // The cache is written only on the main thread.
                        images[media] = image;
                        if (media.IndexOf("/profile") > 0)
                        {
                            profileImage = image;
                        }
                        if(image != null)
                            this.tableView.LoadCell(indexPath);
                    });
                });
            }
            
        }

        private void loadResources()
        {
        }

        #region Outlets
        [Outlet]
        UIKit.UITableView tableView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (tableView != null)
            {
                tableView.Dispose();
                tableView = null;
            }
        }
        #endregion

        /// <summary>
        /// Touches UIKit, so callers run it on the main thread; removing the right button also
        /// removes the spinner.
        /// </summary>
        void Finish()
        {
            this.NavigationItem.SetRightBarButtonItem(null, true);
            this.tableView.ReloadData();
        }

        static Task DownloadTask { get; set; }

        /// <summary>
        /// Blocks on .Result, which wraps failures in AggregateException; those return null, while
        /// other exceptions reach the caller.
        /// </summary>
        static byte[] GetImageFromTwitterSync(string media)
        {
            try
            {
                return new Shared.Net.HttpRequester().GetByteArrayFromUri(media).Result;
            }
            catch (AggregateException)
            {
                return null;
            }
        }

        /// <summary>
        /// Table source over the static feed; it keeps the controller to reach its table and to
        /// post work to the main thread.
        /// </summary>
        class DataSource : UITableViewSource
        {
            int _topMargin = 8;
            int _dateTopMargin = 0;
            int _dateHeight = 20;
            int _dateBottomMargin = 15;
            float _titleFontSize = 13;
            float _messageFontSize = 12;
            float _smallFontSize = 12;
            float _dateFontSize = 12;
            int _textWidth;
            int _photoMargin;
            float _lineHeight;
            private NewsVC Controller { set; get; }

            private Task DownloadTask { set; get; }

            public DataSource(NewsVC controller)
            {
                this.Controller = controller;
            }

            /// <summary>
            /// No rows while the feed has not been fetched.
            /// </summary>
            public override nint RowsInSection(UITableView tableview, nint section) => twitterFeed?.Count ?? 0;

            /// <summary>
            /// Makes a new Subtitle cell on each call without dequeuing. A cached image is shown at
            /// once. Otherwise a download starts and, if it succeeds, reloads this row, so this
            /// method runs again and finds the cache filled. A failed download leaves the cache
            /// unchanged, so the next call tries again.
            /// </summary>
            public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
            {
                var item = twitterFeed[(int)indexPath.Row];
                var cell = new UITableViewCell(UITableViewCellStyle.Subtitle, "news");
                cell.TextLabel.Text = item.Message;
                cell.TextLabel.Font = UIFont.SystemFontOfSize(_messageFontSize);
                cell.DetailTextLabel.Text = item.Date;
                if (!string.IsNullOrEmpty(item.Media))
                {
                    if (images.TryGetValue(item.Media, out var photo))
                        cell.ImageView.Image = photo;
                    else
                        BeginDownloadingImage(item.Media, indexPath);
                }
                return cell;
            }

            // Gets called when the user touches a row in the table
            public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
            {
                // Opens the feed item's link outside the app.
                string link = twitterFeed[(int)indexPath.Row].Link;
                Debug.WriteLine("clicked: {0}", link);
                NSUrl nsUrl = NSUrl.FromString(link);
                UIApplication.SharedApplication.OpenUrl(nsUrl);
                // Deselect the row to clear the selection
                tableView.DeselectRow(indexPath, false);
            }

            /// <summary>
            /// Mirrors the controller's BeginDownloadingImage, but keeps the download task in
            /// DownloadTask and posts through the controller.
            /// </summary>
            void BeginDownloadingImage(string media, NSIndexPath indexPath)
            {
                if (images.ContainsKey(media) && images[media].Size.Width > 0)
                {
                    this.Controller.tableView.LoadCell(indexPath);
                }
                else if (media.IndexOf("profile") == 0)
                {
                    profileImage = UIImage.FromFile("../Assets/Content/match24profile.png");
                    this.Controller.tableView.LoadCell(indexPath);
                }
                else
                {
                    this.DownloadTask = Task.Factory.StartNew(() => media).ContinueWith(prevTask =>
                    {
                        var img= GetImageFromTwitterSync(prevTask.Result);

	                    this.Controller.BeginInvokeOnMainThread(() =>
                        {
                            // Empty, missing or undecodable data leaves the cache unchanged, so the
                            // image is tried again on a later call.
                            if (img == null || img.Length == 0)
                                return;
                            var image = UIImage.FromData(NSData.FromArray(img));
                            if (image == null)
                                return;

                            images[media] = image;
                            if (media.IndexOf("/profile") > 0)
                            {
                                profileImage = image;
                            }
                            if (image != null)
                            this.Controller.tableView.LoadCell(indexPath);
                        });
                    });
                }
                
            }
        }
    }
        
/// <summary>
/// Adds nothing to WebClient beyond a public parameterless constructor.
/// </summary>
public class GzipWebClient : WebClient
{
        public GzipWebClient() :
                    base()
                    {
                        }
        
}
}
