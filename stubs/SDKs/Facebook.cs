// Stand-in for the Facebook iOS SDK bindings (CoreKit, LoginKit, ShareKit); the log-in answers for one stand-in account.
using System;
using System.Threading.Tasks;
using Foundation;
using UIKit;

namespace Facebook.CoreKit
{
	public class Profile : NSObject
	{
		public static bool UpdatesOnAccessTokenChange { get; private set; }

		/// <summary>
		/// This stub only records the flag. In the Facebook SDK the flag makes the current profile
		/// reload itself when the access token changes.
		/// </summary>
		public static void EnableUpdatesOnAccessTokenChange (bool enable) => UpdatesOnAccessTokenChange = enable;
	}

	public class AccessToken : NSObject
	{
		public AccessToken (string tokenString)
		{
			TokenString = tokenString;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; }
	}
}

namespace Facebook.LoginKit
{
	public class LoginManagerLoginResult : NSObject
	{
		public Facebook.CoreKit.AccessToken Token { get; internal set; }

		public bool IsCancelled { get; internal set; }
	}

	/// <summary>
	/// Logs in the stand-in account at once; SIGNIN_STANDIN=cancel makes the person cancel, =fail makes the log-in fail.
	/// </summary>
	public class LoginManager : NSObject
	{
		public const string StandInToken = "facebook-standin-token";

		public async Task<LoginManagerLoginResult> LogInWithReadPermissionsAsync (string[] permissions, UIViewController fromViewController)
		{
			await Task.Yield ();
			switch (SignInStandIn.Outcome) {
			case "cancel":
				return new LoginManagerLoginResult { IsCancelled = true };
			case "fail":
				throw new NSErrorException (new NSError ((NSString)"com.facebook.sdk.login", 1));
			}
			Facebook.CoreKit.AccessToken.CurrentAccessToken = new Facebook.CoreKit.AccessToken (StandInToken);
			return new LoginManagerLoginResult { Token = Facebook.CoreKit.AccessToken.CurrentAccessToken };
		}

		public void LogOut () => Facebook.CoreKit.AccessToken.CurrentAccessToken = null;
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

		/// <summary>
		/// Shows the invite sheet over the presenting controller; with none it fails.
		/// </summary>
		public bool Show ()
		{
			if (PresentingViewController == null) {
				DidFail?.Invoke (this, new AppInviteDialogFailedEventArgs (new NSError ((NSString)"com.facebook.sdk.share", 2)));
				return false;
			}
			// This stub presents an empty controller titled with the link instead of Facebook's
			// invite dialog. Its Delegate is never told of success or failure.
			PresentingViewController.PresentViewController (new UIViewController { Title = "Facebook app invite: " + AppInviteContent?.AppLinkURL }, true, null);
			return true;
		}
	}
}
