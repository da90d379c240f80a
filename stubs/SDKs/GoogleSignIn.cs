// Stand-in for the Google Sign-In iOS SDK binding: signs in one stand-in account, or cancels or fails as SIGNIN_STANDIN says.
using System.Threading;
using Foundation;

namespace Google.SignIn
{
	public interface ISignInDelegate
	{
		void DidSignIn (SignIn signIn, GoogleUser user, NSError error);
	}

	public class Authentication : NSObject
	{
		public string IdToken { get; internal set; }
	}

	public class GoogleUser : NSObject
	{
		public string UserId { get; internal set; }

		public Authentication Authentication { get; internal set; }
	}

	public class SignIn : NSObject
	{
		public const string StandInToken = "google-standin-token";

		public static SignIn SharedInstance { get; } = new SignIn ();

		public ISignInDelegate Delegate { get; set; }

		public GoogleUser CurrentUser { get; private set; }

		/// <summary>
		/// Answers the delegate on the main loop; a cancelled sign-in is error -5, as in the SDK.
		/// </summary>
		public void SignInUser ()
		{
			var outcome = SignInStandIn.Outcome;
			SynchronizationContext.Current.Post (_ => {
				if (outcome == "cancel" || outcome == "fail") {
					Delegate?.DidSignIn (this, null, new NSError ((NSString)"com.google.GIDSignIn", outcome == "cancel" ? -5 : -1));
					return;
				}
				CurrentUser = new GoogleUser { UserId = "google-20002", Authentication = new Authentication { IdToken = StandInToken } };
				Delegate?.DidSignIn (this, CurrentUser, null);
			}, null);
		}

		public void SignOutUser () => CurrentUser = null;
	}
}
