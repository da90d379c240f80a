using System;
using UIKit;
using WebKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class ButtonStyle
	{
		public static readonly UIColor JBlackout = UIColor.Black.ColorWithAlpha (0.6f);
	}

	public static class DeviceTraitManager
	{
		/// <summary>
		/// The size given for the kind of device the app runs on, an iPad, an iPhone with a notch, or another iPhone.
		/// </summary>
		public static nfloat SizeByDevice (nfloat iPad = default, nfloat iPhoneX = default, nfloat iPhone = default)
		{
			if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad)
				return iPad;
			return UIScreen.MainScreen.Bounds.Height >= 812 ? iPhoneX : iPhone;
		}
	}

	public static class iPhoneTraits
	{
		public static readonly nfloat BannerAdHeight = 50;
	}

	public static class Images
	{
		public static UIImage GetTintedImage (string imageName, UIColor color) => UIImage.FromBundle (imageName);
	}

	public static class ImageName
	{
		public static class Call
		{
			public const string TimesCircle = "Images/times-circle";
		}
	}

	public static class Website
	{
		public static class General
		{
			public static string Domain => IXTADOR.IxneLio.Shared.Net.ServerClient.Address.Host;

			public static string WithCodeDomain => Domain;
		}
	}

	/// <summary>
	/// Lets a web view go only to the app's own domains, and tells when a page has loaded.
	/// </summary>
	public class WebNavigationDelegate : WKNavigationDelegate
	{
		readonly string domain, withCodeDomain;
		readonly Action onLoaded;

		public WebNavigationDelegate (string domain, string withCodeDomain, Action onLoaded)
		{
			this.domain = domain;
			this.withCodeDomain = withCodeDomain;
			this.onLoaded = onLoaded;
		}

		public override void DecidePolicy (WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
		{
			var host = navigationAction.Request.Url.Host;
			decisionHandler (host == domain || host == withCodeDomain ? WKNavigationActionPolicy.Allow : WKNavigationActionPolicy.Cancel);
		}

		public override void DidFinishNavigation (WKWebView webView, WKNavigation navigation) => onLoaded ();
	}
}
