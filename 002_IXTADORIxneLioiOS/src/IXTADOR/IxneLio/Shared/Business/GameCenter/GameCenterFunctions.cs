using Foundation;
using IXTADOR.IxneLio.Shared.Business.GameCenter.Model;

namespace IXTADOR.IxneLio.Shared.Business.GameCenter
{
	/// <summary>
	/// The user's Game Center levels (leaderboards) and scores, kept on the phone; the level without a number
	/// is the general one, which every player has.
	/// </summary>
	public static class GameCenterFunctions
	{
		const string ScoreKey = "GameCenterScore";

		static readonly Level general = new Level { Score = (int)NSUserDefaults.StandardUserDefaults.IntForKey (ScoreKey) };

		public static Level GetLevel (int id)
		{
			var key = ScoreKey + id;
			return NSUserDefaults.StandardUserDefaults.StringForKey (key) == null ? null : new Level { Id = id, Score = (int)NSUserDefaults.StandardUserDefaults.IntForKey (key) };
		}

		public static Level GetLevel () => general;

		/// <summary>Sends the points as the user's score on the general level.</summary>
		public static void MoveScore (int points)
		{
			general.Score = points;
			NSUserDefaults.StandardUserDefaults.SetInt (points, ScoreKey);
		}
	}
}
