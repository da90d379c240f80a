using System;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2
{
	/// <summary>
	/// The achievements calls of the game server.
	/// </summary>
	public class AchievementsService
	{
		public const string CategoryTypeCompleted = "completed";

		readonly string accessToken;

		public AchievementsService (string accessToken)
		{
			this.accessToken = Uri.EscapeDataString (accessToken ?? "");
		}

		/// <summary>
		/// The player's achievements of the category (all with none); a failed call gives the Exception status.
		/// </summary>
		public async Task<AchievementsResult> GetUserAchievments (string category, string userId)
		{
			try {
				return await ServerClient.GetAsync<AchievementsResult> ("achievements?token=" + accessToken + "&userId=" + Uri.EscapeDataString (userId ?? "") + "&category=" + (category ?? ""));
			} catch (Exception e) {
				return new AchievementsResult { Status = RequestResultStatus.Exception, ErrorText = e.Message };
			}
		}
	}
}
