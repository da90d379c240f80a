// Stand-in for UIKit's navigation bar (it keeps what the app gives it), web view, swipe recogniser and edge insets, Foundation's autorelease pool, and OpenGLES' context: a web view records the address it loads.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UINavigationBar : UIView
	{
		public UIImage BackIndicatorImage { get; set; }

		public UIImage BackIndicatorTransitionMaskImage { get; set; }

		public UIStringAttributes TitleTextAttributes { get; set; }
	}

	public class UISwipeGestureRecognizer : UIGestureRecognizer
	{
		internal readonly Action Handler;

		public UISwipeGestureRecognizer (Action action)
		{
			Handler = action;
		}

		public UISwipeGestureRecognizerDirection Direction { get; set; } = UISwipeGestureRecognizerDirection.Right;
	}

	[Flags]
	public enum UISwipeGestureRecognizerDirection : ulong
	{
		Right = 1,
		Left = 2,
		Up = 4,
		Down = 8,
	}

	public struct UIEdgeInsets
	{
		public nfloat Top, Left, Bottom, Right;

		public UIEdgeInsets (nfloat top, nfloat left, nfloat bottom, nfloat right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}

		public CGRect InsetRect (CGRect rect) => new CGRect (rect.X + Left, rect.Y + Top, rect.Width - Left - Right, rect.Height - Top - Bottom);
	}

	/// <summary>
	/// Loads nothing; the page it was asked for is kept in Request, and its scroll view is its first subview, as on the phone.
	/// </summary>
	public class UIWebView : UIView
	{
		public UIWebView () : this (CGRect.Empty)
		{
		}

		public UIWebView (CGRect frame) : base (frame)
		{
			AddSubview (ScrollView);
		}

		public UIScrollView ScrollView { get; } = new UIScrollView ();

		public bool ScalesPageToFit { get; set; }

		public UIWebViewDelegate Delegate { get; set; }

		public NSUrlRequest Request { get; private set; }

		public void LoadRequest (NSUrlRequest r) => Request = r;

		public void LoadHtmlString (string htmlString, NSUrl baseUrl) => Request = new NSUrlRequest (baseUrl);
	}

	public class UIWebViewDelegate : NSObject
	{
	}

	public partial class UIButton
	{
		public UIEdgeInsets ImageEdgeInsets { get; set; }

		public bool AdjustsImageWhenHighlighted { get; set; } = true;

		public UIControlContentHorizontalAlignment ContentHorizontalAlignment { get; set; }
	}
}

namespace Foundation
{
	public class NSAutoreleasePool : NSObject
	{
	}

	public static class NSObjectSelectors
	{
		/// <summary>
		/// Runs the target's method exported as the selector on a later pass of the main loop.
		/// </summary>
		public static void PerformSelector (this NSObject target, ObjCRuntime.Selector selector, NSObject withObject, double afterDelay)
		{
			for (var t = target.GetType (); t != null; t = t.BaseType)
				foreach (var m in t.GetMethods (System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					if (System.Reflection.CustomAttributeExtensions.GetCustomAttribute<ExportAttribute> (m)?.Selector == selector.Name) {
						IOSHost.MainLoop.Post (() => m.Invoke (target, m.GetParameters ().Length == 0 ? null : new object[] { withObject }));
						return;
					}
		}
	}
}

namespace OpenGLES
{
	public class EAGLContext : NSObject
	{
		public static EAGLContext CurrentContext { get; private set; }

		public static bool SetCurrentContext (EAGLContext context)
		{
			CurrentContext = context;
			return true;
		}
	}
}
