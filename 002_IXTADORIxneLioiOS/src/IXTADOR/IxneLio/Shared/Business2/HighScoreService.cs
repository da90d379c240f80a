using System;
using System.Net.Http;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2
{
	/// <summary>
	/// The highscore lists of the game server.
	/// </summary>
	public class HighScoreService
	{
		/// <summary>
		/// The list the last call brought; null when the server could not be reached or refused.
		/// </summary>
		public HighscoreListResult Result { get; private set; }

		/// <summary>
		/// The players with the most points, then the asking player; the account's number and password are checked as at log-in.
		/// </summary>
		public Task<LevelTopScoreResult> GetLevelTopScoreList (int id, string password, string gender, string countryCode, string ratingType)
		{
			return ServerClient.PostAsync<LevelTopScoreResult> ("highscores/level", new { id, password, gender, countryCode, ratingType });
		}

		public async void getHighscoreListAsync (HighscoreList request, Action onDone)
		{
			Result = await ListAsync ("highscores/overall", request);
			onDone ();
		}

		public async void getHighscoreCompetitionListAsync (HighscoreEvent request, Action onDone)
		{
			Result = await ListAsync ("highscores/event", request);
			onDone ();
		}

		static async Task<HighscoreListResult> ListAsync (string path, object request)
		{
			try {
				return await ServerClient.PostAsync<HighscoreListResult> (path, request);
			} catch (HttpRequestException) {
				return null;
			}
		}
	}
}
