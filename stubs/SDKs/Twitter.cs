// Stand-in for the TwitterKit iOS SDK binding: logs in one stand-in account, or cancels or fails as SIGNIN_STANDIN says.
using System.Threading;
using Foundation;

namespace TwitterKit
{
	public delegate void TWTRLogInCompletion (TWTRSession session, NSError error);

	public class TWTRSession : NSObject
	{
		public string AuthToken { get; internal set; }

		public string AuthTokenSecret { get; internal set; }

		public string UserName { get; internal set; }

		public string UserId { get; internal set; }
	}

	public class Twitter : NSObject
	{
		public const string StandInToken = "twitter-standin-token";

		public static Twitter SharedInstance { get; } = new Twitter ();

		/// <summary>
		/// Calls back on the main loop; a cancelled log-in is error 1, as in TwitterKit.
		/// </summary>
		public void LogIn (TWTRLogInCompletion completion)
		{
			var outcome = SignInStandIn.Outcome;
			SynchronizationContext.Current.Post (_ => {
				if (outcome == "cancel" || outcome == "fail")
					completion (null, new NSError ((NSString)"TWTRLogInErrorDomain", outcome == "cancel" ? 1 : -1));
				else
					completion (new TWTRSession { AuthToken = StandInToken, AuthTokenSecret = "standin-secret", UserName = "teun", UserId = "30003" }, null);
			}, null);
		}
	}
}
