/*
 * Shows a web page or bundled HTML in a web view over a background image. Present sets a URL and a
 * title and pushes the controller; ViewDidAppear then picks what to load, in this order: the URL,
 * else the bundled index page with two text blocks swapped for localized ones, else a bundled
 * chess_art_video file. Loading happens in ViewDidAppear, so the content loads again each time the
 * screen reappears.
 */
namespace IXTADOR.IxneLio.iOS
{
	using CoreGraphics;
	using Foundation;
	using IXTADOR.IxneLio.Shared.Business;
	using IXTADOR.IxneLio.Shared.Business.ViewObjects;
	using OpenGLES;
	using System;
	using UIKit;

	[Register("WebVC")]
	public partial class WebVC : UIViewController
	{
		public string HtmlFilename;
		public string Url;

		private UIActivityIndicatorView _activityIndicator;
		private static UIWebLoaderControl _webLoaderControl;

		public WebVC(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Built in code: a background image and a web view both fill the screen, the image added
		/// first so the web view sits on top.
		/// </summary>
		public WebVC()
		{
			var view = new UIView(UIScreen.MainScreen.Bounds);
			view.AddSubview(web_back_image = new UIImageView(view.Bounds));
			view.AddSubview(webView = new UIWebView(view.Bounds));
			View = view;
		}

		public void Present(UINavigationController nc, string url, string title)
		{
			Url = url;
			Title = title;
			nc.PushViewController(this, true);
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			this.NavigationController.NavigationBar.SetBackgroundImage(null, UIBarMetrics.Default);

			this.webView.ScalesPageToFit = true;
			// Clears the current OpenGL ES context on this thread.
			EAGLContext.SetCurrentContext(null);

			_activityIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.White);
			_activityIndicator.HidesWhenStopped = true;

			_activityIndicator.StopAnimating();

			// Tint from 8-bit RGB 230, 178, 98, scaled to the 0 to 1 range.
			this.NavigationController.NavigationBar.TintColor = UIColor.FromRGBA(230 / 255.0F, 178 / 255.0F, 98 / 255.0F, 1);
		}

		public override void ViewDidAppear(bool animated)
		{
			UIViewController[] Controllers = this.NavigationController.ViewControllers;

			// With only this controller on the stack there is no previous screen, and the back
			// button setting is left as it is.
			if (Controllers.Length > 1)
			{
				ExitVC PreviousVC = Controllers[Controllers.Length - 2] as ExitVC;

				if (PreviousVC != null)
				{
					// Coming from an ExitVC, going back is not offered.
					this.NavigationItem.HidesBackButton = true;
				}
				else
				{
					this.NavigationItem.HidesBackButton = false;
				}
			}

			// A clear web view and a clear scroll view below it let the background image show
			// through the page.
			this.webView.BackgroundColor = UIColor.Clear;

			this.web_back_image.Image = UIImage.FromFile("video_background_short.png");

			UIScrollView subView = this.webView.Subviews[0] as UIScrollView;

			if (subView == null) 
			{
				// Each pass overwrites subView, so it ends as the cast of the last subview.
				foreach (UIView view in this.webView.Subviews)
				{
					subView = view as UIScrollView;
				}
			}

			subView.BackgroundColor = UIColor.Clear;

			if (Url != null)
			{
				this.webView.LoadRequest(new NSUrlRequest(new NSUrl(Url)));
			}
			else if (String.IsNullOrEmpty(HtmlFilename)) 
			{
				var directory = NSBundle.MainBundle.ResourcePath;
				var htmlPath = NSBundle.MainBundle.PathForResource("htmlhtmlhtml/index", "html", directory);
				var source = System.IO.File.ReadAllText(htmlPath);

				// Replace needs the whole text to match exactly; if the file differs, the source
				// stays as it is.
				string edited_source = source.Replace("[\"<font size=\\\"5\\\">\",\"<blue>Hello</blue>!\",\"<br><br>Let's\",\"start\",\"out\",\"with\",\"the\",\"basics.\",\"The board is divided into files(columns) a to h and ranks(rows) 1 to 8. Files are named by letter, and ranks are named by number. Every square on the board is identified by its file and rank in the form 'e4' for example.\",\"<br><br>The name of each square is in the upper left of each square. You can show or hide the names of the squares by tapping the <font face='Copperplate-Bold'>SQUARE</font> button at the bottom of the screen.\",\"<br><br>\",\"Ranks\",\"Files\",\"5\"]", GameStrings.GetCleaned("VIDEO_1_BLOCK_1"));

edited_source = edited_source.Replace("[\"<font size=\\\"5\\\">\",\"Now\",\"that\",\"you're\",\"an\",\"expert\",\"on\",\"the\",\"board,\",\"Let's\",\"meet\",\"the\",\"love\",\"of\",\"the\",\"game...\",\"the\",\"pawn!\",\"<br><br>\",\"Pawns\",\"move\",\"forward\",\"one\",\"square.\",\"They\",\"capture\",\"one\",\"square\",\"forward\",\"diagonally.\",\"They\",\"move\",\"two\",\"squares\",\"pawns start at 2\",\"<i>(optional)</i>\",\"They\",\"promote\",\"to\",\"a\",\"queen\",\"en-passant\",\"PAWN\",\"PIECE\",\"ICON\"]", GameStrings.GetCleaned("VIDEO_1_BLOCK_2"));

                // The bundle URL as base lets relative links in the page resolve to bundle
                // resources.
                this.webView.LoadHtmlString (edited_source, NSBundle.MainBundle.BundleUrl);
            }
			else 
			{
				var directory = NSBundle.MainBundle.ResourcePath + "/htmlhtmlhtml/";
				// HtmlFilename is passed as the resource type, so it acts as the file extension of
				// chess_art_video.
				var htmlPath = NSBundle.MainBundle.PathForResource("chess_art_video", HtmlFilename, directory);
				var source = System.IO.File.ReadAllText(htmlPath);
				this.webView.LoadHtmlString (source, NSBundle.MainBundle.BundleUrl);
			}

			this.webView.Delegate = new WebViewDelegate(this);
		}

		[Outlet]
		UIWebView webView { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (webView != null)
			{
				webView.Dispose();
				webView = null;
			}
		}
	}
}
