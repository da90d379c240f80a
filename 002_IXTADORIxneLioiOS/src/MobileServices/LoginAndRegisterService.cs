using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business;
using Foundation;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Facebook.LoginKit;
using Google.SignIn;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Net;
using IXTADOR.IxneLio.Shared.ViewModels;

namespace IXTADOR.IxneLio.iOS.MobileServices
{
	/// <summary>
	/// The account calls of the sign-in and registration screens, to the game server and the Facebook and Google sign-in.
	/// </summary>
	public class LoginAndRegisterService : System.IDisposable
	{
		readonly LoginManager loginManager = new LoginManager ();

		public LoginAndRegisterService ()
		{
		}

		/// <summary>
		/// The body is empty, so the given user id and token are not stored.
		/// </summary>
		public void SetUserToken(string userId, string token)
		{
		}

		/// <summary>
		/// The body is empty, so calling this has no effect.
		/// </summary>
		public void ClearUserToken()
		{
		}

		/// <summary>
		/// Ends the session of the user logged in on the server; the app keeps its token, which no longer works.
		/// </summary>
		public void InvalidateAuthenticationToken ()
		{
			var sessionToken = LocalDataManager.UserInMemory.SessionToken;
			Task.Run (() => ServerClient.PostAsync<JsonElement> ("accounts/logout", new { sessionToken })).Wait ();
		}

		public void Dispose ()
		{
		}

		public Task<UserLoginResult> LoginAsync (string username, string password)
		{
			return ServerClient.PostAsync<UserLoginResult> ("accounts/login", new { username, password });
		}

		public Task<RegistrationResult> RegisterAsync (string username, string nickname, string password1, string password2, string countryCode, string gender, int birthMonth, int birthYear, int registrationCo)
		{
			return ServerClient.PostAsync<RegistrationResult> ("accounts/register", new { username, nickname, password1, password2, countryCode, gender, birthMonth, birthYear, registrationCo });
		}

		/// <summary>
		/// Registers with a username and password the server makes up.
		/// </summary>
		public Task<RegistrationResult> FastRegisterAsync (string nickname, string gender, string countryCode, int birthMonth, int birthYear, int registrationCo)
		{
			return ServerClient.PostAsync<RegistrationResult> ("accounts/fastregister", new { nickname, gender, countryCode, birthMonth, birthYear, registrationCo });
		}

		/// <summary>
		/// Gives the account logged in the username and password its user chose.
		/// </summary>
		public Task<RegistrationResult> UpdateProfileAsync (string username, string password1, string password2, string countryCode, string gender, int birthMonth, int birthYear)
		{
			return ServerClient.PostAsync<RegistrationResult> ("accounts/profile", new { sessionToken = UserIdentity.Instance.SessionToken, username, password1, password2, countryCode, gender, birthMonth, birthYear });
		}

		/// <summary>
		/// Tells the server the device and the app version; true when the app is up to date.
		/// </summary>
		public async Task<bool> AppVerionCheck (string countryCode, string gender, string systemName, string systemVersion, string appVersionCode)
		{
			var reply = await ServerClient.PostAsync<JsonElement> ("appversion", new { countryCode, gender, systemName, systemVersion, appVersionCode });
			return reply.GetProperty ("upToDate").GetBoolean ();
		}

		/// <summary>
		/// Logs in with Facebook; a failing Facebook sign-in gives LOGIN_FAILED.
		/// </summary>
		public async Task<Shared.Business2.LoginResult3rdParty> LoginWithFacebook ()
		{
			Shared.Business2.LoginResult3rdParty result;
			try {
				result = await FacebookManager.AuthenticateFacebookUser (loginManager, CancellationToken.None);
			} catch (NSErrorException) {
				return new Shared.Business2.LoginResult3rdParty (false, null, null, null);
			}
			if (result.IsSuccessful) {
				var reply = ResolverUIApp.Resolve<UserService> ().LastLogin;
				result.Result = reply.Result;
				result.Profile = reply.User;
			}
			return result;
		}

		public Task LogoutFacebook ()
		{
			loginManager.LogOut ();
			UserIdentity.Instance.SetLoginValues (null, null, string.Empty);
			return Task.CompletedTask;
		}

		/// <summary>
		/// Logs the profile in use in with the session of the last log-in, which must belong to that profile.
		/// </summary>
		public Task<SessionLoginResult> Login ()
		{
			return ServerClient.PostAsync<SessionLoginResult> ("accounts/session", new { sessionToken = UserIdentity.Instance.SessionToken, nickname = Model.Instance.CurrentProfileManager.CurrentIdentity.Nickname });
		}

		/// <summary>
		/// Logs in with Google; a successful log-in starts the session.
		/// </summary>
		public async Task<ThirdPartyLoginResult> LoginWithGoogle ()
		{
			var signIn = new GoogleSignIn ();
			SignIn.SharedInstance.Delegate = signIn;
			SignIn.SharedInstance.SignInUser ();
			var user = await signIn.User.Task;
			if (user == null)
				return new ThirdPartyLoginResult { Result = Shared.Business.ReturnResults.LoginResult3rdParty.LOGIN_FAILED };
			var result = await ResolverUIApp.Resolve<UserService> ().LoginWithTokenAsync<ThirdPartyLoginResult> ("google", user.Authentication.IdToken, null);
			if (result.IsSuccessful)
				Session.SuccessfullLogin ();
			return result;
		}

		class GoogleSignIn : NSObject, ISignInDelegate
		{
			public readonly TaskCompletionSource<GoogleUser> User = new TaskCompletionSource<GoogleUser> ();

			public void DidSignIn (SignIn signIn, GoogleUser user, NSError error) => User.TrySetResult (error == null ? user : null);
		}
	}

	public class UserServices : UserService
	{
		public UserServices ()
		{
		}

	}
}
