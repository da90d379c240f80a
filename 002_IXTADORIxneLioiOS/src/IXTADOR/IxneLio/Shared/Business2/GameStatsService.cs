using System.Threading.Tasks;
using System;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Business2.UserConnections;
using IXTADOR.IxneLio.Shared.Business2.UserData;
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

		/// <summary>
		/// The ranking and top-ten rows of a player; a failed request comes back as Error.
		/// </summary>
		public async Task<GameStatsResult> GetGameStats (string userId)
		{
			try {
				return await ServerClient.PostAsync<GameStatsResult> ("statistics/player", new { sessionToken = accessToken, userId });
			} catch (Exception e) {
				return new GameStatsResult { Error = e };
			}
		}

		public Task<ConnectionsRequestResult> GetFollowing (string userId) => GetConnections (userId, "following");

		public Task<ConnectionsRequestResult> GetFollowers (string userId) => GetConnections (userId, "followers");

		/// <summary>
		/// A player's games, one line each; screenType "1" keeps those against the computer.
		/// </summary>
		public async Task<GamesResult> GetGames (string userId, string screenType)
		{
			try {
				return await ServerClient.PostAsync<GamesResult> ("games/player", new { token = accessToken, userId, cpx = screenType == "1" });
			} catch (Exception e) {
				return new GamesResult { Error = e };
			}
		}

		async Task<ConnectionsRequestResult> GetConnections (string userId, string list)
		{
			try {
				return await ServerClient.PostAsync<ConnectionsRequestResult> ("connections/player", new { token = accessToken, userId, list });
			} catch (Exception e) {
				return new ConnectionsRequestResult { Error = e };
			}
		}
	}
}
