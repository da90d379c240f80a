using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Models;

namespace IXTADOR.IxneLio.Shared.ViewModels
{
	/// <summary>
	/// The account the app's user is logged in with on the server, as the screens show it.
	/// </summary>
	public class UserIdentity
	{
		public static UserIdentity Instance { get; } = new UserIdentity ();

		public UserInfo Profile { get; private set; }

		public string SessionToken { get; private set; }

		public string GetWebUsername { get; private set; }

		public void SetLoginValues (LoginReply loginResult)
		{
			SetLoginValues (loginResult?.User, loginResult?.SessionToken, loginResult?.User?.WebUsername);
		}

		/// <summary>
		/// With no profile and no token, nobody is logged in.
		/// </summary>
		public void SetLoginValues (UserInfo profile, string sessionToken, string webUsername)
		{
			Profile = profile;
			SessionToken = sessionToken;
			GetWebUsername = webUsername;
		}

		/// <summary>
		/// The account has a username on the web site.
		/// </summary>
		public bool DjangoValidated => !string.IsNullOrEmpty (GetWebUsername);

		public bool ProfileValidated => !string.IsNullOrEmpty (GetNickname);

		public string GetUsername => Profile?.Username;

		public string GetNickname => Profile?.Nickname;

		public string GetCountryCode => Profile?.CountryCode;

		public string GetGender => Profile?.Gender;

		public string CountryCode => GetCountryCode;

		public string Gender => GetGender;

		public string UserDisplayName => GetNickname ?? GetUsername;

		/// <summary>
		/// The account's number; 0 while nobody is logged in.
		/// </summary>
		public int GetIdentifier () => Profile?.Number ?? 0;

		public string GetPassword () => iOS.Model.Instance.GetPasswordFromPreferences ();

		public RatingChartType GetRatingType => RatingChartType.Live_Rating;
	}
}
