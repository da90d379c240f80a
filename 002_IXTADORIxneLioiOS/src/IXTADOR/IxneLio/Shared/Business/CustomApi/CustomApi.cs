using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	/// <summary>
	/// The server's score calls. A refused upload answers "BADTOKEN=" and the reason, e.g.
	/// "BADTOKEN=CLIENT_NOT_FOUND" for an unknown member or "BADTOKEN=DUPLICATE" for the same score again.
	/// </summary>
	public class CustomApi
	{
		public Task<UploadScoreResult> UploadScore (string level, string gameYear, string userId, string percentCorrect, string activityCode, string direction, bool newHighestDifficultyUnlocked,
			string deviceModel, string operatingSystemName, string operatingSystemVersion, string appVersion, string mobileShare, string mobileShareType, string country, string language,
			string birthday, string lastName, string firstName, string email, string customerId, string created)
		{
			return ServerClient.PostAsync<UploadScoreResult> ("scores/upload", new {
				level, gameYear, userId, percentCorrect, activityCode, direction, newHighestDifficultyUnlocked, deviceModel, operatingSystemName, operatingSystemVersion,
				appVersion, mobileShare, mobileShareType, country, language, birthday, lastName, firstName, email, customerId, created
			});
		}

		public Task<ProfileResult> GetProfile (string memberId) => ServerClient.GetAsync<ProfileResult> ("accounts/profile/" + memberId);
	}

	public class UploadScoreResult
	{
		public string message { get; set; }
	}

	public class ProfileResult
	{
		public MemberProfile memberProfile { get; set; }
	}

	/// <summary>The signed-in member, with the device it plays on.</summary>
	public class MemberProfile
	{
		public string ID { get; set; }
		public string MemberId { get; set; }
		public string DeviceModel { get; set; }
		public string OperatingSystemName { get; set; }
		public string OperatingSystemVersion { get; set; }
		public string AppVersion { get; set; }
		public string MobileShare { get; set; }
		public string MobileShareType { get; set; }
		public string Country { get; set; }
		public string Language { get; set; }
		public string Birthday { get; set; }
		public string LastName { get; set; }
		public string FirstName { get; set; }
		public string Email { get; set; }
		public string CustomerId { get; set; }
	}
}
