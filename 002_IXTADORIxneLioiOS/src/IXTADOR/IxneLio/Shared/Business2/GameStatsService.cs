using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2
{
	/// <summary>
	/// The statistics of the player logged in with the access token (by default the app's user).
	/// </summary>
	public class GameStatsService
	{
		readonly string accessToken;

		public GameStatsService (string accessToken = null)
		{
			this.accessToken = accessToken ?? Settings.Instance.AccessToken;
		}

		public Task<StatisticsResult> GetStatisticsAsync ()
		{
			return ServerClient.PostAsync<StatisticsResult> ("statistics", new { sessionToken = accessToken });
		}

		/// <summary>
		/// The statistics with the given number of the player's last ended events and challenges.
		/// </summary>
		public Task<StatisticsResult> GetArchivedStatisticsAsync (int count)
		{
			return ServerClient.PostAsync<StatisticsResult> ("statistics/archived", new { sessionToken = accessToken, count });
		}
	}
}
