// Stand-in for WebKit's web view: a page it may load, as its navigation delegate decides, is shown as opened and its load ends at once.
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace WebKit
{
	public class WKPreferences : NSObject
	{
		public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
	}

	public class WKWebViewConfiguration : NSObject
	{
		public WKPreferences Preferences { get; } = new WKPreferences ();
	}

	public enum WKNavigationActionPolicy : long
	{
		Cancel,
		Allow,
	}

	public class WKNavigation : NSObject
	{
	}

	public class WKNavigationAction : NSObject
	{
		public NSUrlRequest Request { get; internal set; }
	}

	public class WKNavigationDelegate : NSObject
	{
		public virtual void DecidePolicy (WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler) => decisionHandler (WKNavigationActionPolicy.Allow);

		public virtual void DidFinishNavigation (WKWebView webView, WKNavigation navigation)
		{
		}
	}

	public class WKWebView : UIView
	{
		/// <summary>
		/// The configuration is dropped here, so its preferences have no effect; WebKit's web view
		/// keeps a copy of the configuration it is given.
		/// </summary>
		public WKWebView (CGRect frame, WKWebViewConfiguration configuration) : base (frame)
		{
		}

		public WKNavigationDelegate NavigationDelegate { get; set; }

		public WKNavigation LoadRequest (NSUrlRequest request)
		{
			var navigation = new WKNavigation ();
			var policy = NavigationDelegate ?? new WKNavigationDelegate ();
			IOSHost.MainLoop.Post (() => policy.DecidePolicy (this, new WKNavigationAction { Request = request }, decision => {
				if (decision != WKNavigationActionPolicy.Allow)
					return;
				UIApplication.SharedApplication.OpenedUrls.Add (request.Url.AbsoluteString);
				// WebKit calls this once the page has loaded; here it follows the allow decision
				// directly, with nothing fetched.
				policy.DidFinishNavigation (this, navigation);
			}));
			return navigation;
		}
	}
}

namespace Foundation
{
	public class NSUrlRequest : NSObject
	{
		public NSUrlRequest (NSUrl url)
		{
			Url = url;
		}

		public NSUrl Url { get; }
	}
}
