using System.Threading.Tasks;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.ViewModels;
using TwitterKit;

namespace IXTADOR.IxneLio
{
	public static class Session
	{
		public static Trainer TrainWithMeTrainer { get; set; }

		public static Foundation.NSDate TimeStartedSeconds { get; set; }

		/// <summary>
		/// The training-video collection, loaded on first use.
		/// </summary>
		public static VideoCollection CurrentMission {
			get {
				if (SharedService.VideoTrainingManager.Collection == null) {
					TrainingVideo.UpdateItems ();
					TrainWithMeTrainer = SharedService.VideoTrainingManager.Collection.Trainer;
				}
				return SharedService.VideoTrainingManager.Collection;
			}
		}

		/// <summary>
		/// Keeps the identity just logged in as the user logged in on this device.
		/// </summary>
		public static void SuccessfullLogin ()
		{
			var identity = UserIdentity.Instance;
			var db = LocalDataManager.DBconn;
			db.DeleteAll<LocalUser> ();
			db.Insert (new LocalUser { Id = identity.Profile.Id, Username = identity.GetUsername, SessionToken = identity.SessionToken, Profile = System.Text.Json.JsonSerializer.Serialize (identity.Profile) });
			Utility.RefreshMemoryDb ();
			iOS.Constants.loggedIn = true;
		}

		/// <summary>
		/// Logs in with Twitter; an account the server makes for it gets the username as nickname, else the Twitter name.
		/// </summary>
		public static async Task<bool> TwitterSetup (string username)
		{
			var done = new TaskCompletionSource<TWTRSession> ();
			Twitter.SharedInstance.LogIn ((session, error) => done.SetResult (session));
			var twitterSession = await done.Task;
			if (twitterSession == null)
				return false;
			var result = await ResolverUIApp.Resolve<UserService> ().LoginWithTokenAsync<ThirdPartyLoginResult> ("twitter", twitterSession.AuthToken, username);
			if (result.IsSuccessful)
				SuccessfullLogin ();
			return result.IsSuccessful;
		}
	}

	public static class Mission
	{
		public static Trainer Trainer => Session.CurrentMission.Trainer;
	}
}
