// Stand-in for the Facebook iOS SDK bindings (CoreKit, LoginKit, ShareKit).
using System;
using Foundation;
using UIKit;

namespace Facebook.CoreKit
{
	public class Profile : NSObject
	{
		public static bool UpdatesOnAccessTokenChange { get; private set; }

		public static void EnableUpdatesOnAccessTokenChange (bool enable) => UpdatesOnAccessTokenChange = enable;
	}
}

namespace Facebook.LoginKit
{
	public class LoginManager : NSObject
	{
	}
}

namespace Facebook.ShareKit
{
	public class AppInviteContent : NSObject
	{
		public NSUrl AppLinkURL { get; set; }
	}

	public class AppInviteDialogDelegate : NSObject
	{
	}

	public class AppInviteDialogFailedEventArgs : EventArgs
	{
		public AppInviteDialogFailedEventArgs (NSError error)
		{
			Error = error;
		}

		public NSError Error { get; }
	}

	public class AppInviteDialog : NSObject
	{
		public UIViewController PresentingViewController { get; set; }

		public AppInviteContent AppInviteContent { get; set; }

		public AppInviteDialogDelegate Delegate { get; set; }

		public event EventHandler<AppInviteDialogFailedEventArgs> DidFail;

		public bool Show ()
		{
			DidFail?.Invoke (this, new AppInviteDialogFailedEventArgs (new NSError ((NSString)"com.facebook.sdk.share", 2)));
			return false;
		}
	}
}
