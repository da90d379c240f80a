using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;
using IXTADOR.IxneLio.Shared.ViewModels;

namespace IXTADOR.IxneLio.Shared.Business2
{
	/// <summary>
	/// Account calls of the game server; a log-in it makes becomes the identity of the app's user.
	/// </summary>
	public class UserService
	{
		/// <summary>
		/// The server's answer to the last token log-in.
		/// </summary>
		public Shared.Business.ReturnResults.ThirdPartyLoginResult LastLogin { get; private set; }

		public UserService ()
		{
		}

		public UserService (System.Net.Http.HttpMessageHandler handler)
		{
		}

		public Task<Shared.Business.ReturnResults.ProfileResult> GetProfile ()
		{
			return ServerClient.GetAsync<Shared.Business.ReturnResults.ProfileResult> ("accounts/me?sessionToken=" + System.Uri.EscapeDataString (UserIdentity.Instance.SessionToken ?? ""));
		}

		/// <summary>
		/// Sends the picture as the signed-in user's profile picture.
		/// </summary>
		public Task<SetImageResult> SetImage (System.IO.Stream image)
		{
			var bytes = new System.IO.MemoryStream ();
			image.CopyTo (bytes);
			image.Position = 0;
			return ServerClient.PostAsync<SetImageResult> ("accounts/picture", new { sessionToken = UserIdentity.Instance.SessionToken, picture = System.Convert.ToBase64String (bytes.ToArray ()) });
		}

		public async Task<FacebookLoginResult> LoginWithFacebookAsync (string fbToken)
		{
			return await LoginWithTokenAsync<FacebookLoginResult> ("facebook", fbToken, null);
		}

		/// <summary>
		/// Logs in with a Facebook, Twitter or Google token; the server registers an unknown one, under the nickname if one is given.
		/// </summary>
		public async Task<T> LoginWithTokenAsync<T> (string provider, string token, string nickname) where T : Shared.Business.ReturnResults.ThirdPartyLoginResult
		{
			var result = await ServerClient.PostAsync<T> ("accounts/thirdparty", new { provider, token, nickname });
			LastLogin = result;
			if (result.IsSuccessful)
				UserIdentity.Instance.SetLoginValues (result);
			return result;
		}
	}

	public enum UploadImageResultType
	{
		Saved,
		Refused
	}

	public class SetImageResult
	{
		public UploadImageResultType Status { get; set; }

		public int ImageQuality { get; set; }
	}
}
