/*
 * Names the profile-row actions as string constants, each equal to its own name, and carries the
 * chosen one.
 */
namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The menu action of a profile row.
	/// </summary>
	public class StandardMenuItem
	{
		public const string SELECT_VIEW_GAMES = "SELECT_VIEW_GAMES";
		public const string SELECT_VIEW_CPX_GAMES = "SELECT_VIEW_CPX_GAMES";
		public const string SELECT_VIEW_TOURNAMENTS = "SELECT_VIEW_TOURNAMENTS";
		public const string SELECT_VIEW_TROPHIES = "SELECT_VIEW_TROPHIES";
		public const string SELECT_MEDAL_LIST = "SELECT_MEDAL_LIST";
		public const string SELECT_VIEW_SPORTSHIP = "SELECT_VIEW_SPORTSHIP";
		public const string SELECT_PLAY_1ON1_RIVAL = "SELECT_PLAY_1ON1_RIVAL";
		public const string SELECT_MEDAL_TOURNAMENT_APPLY = "SELECT_MEDAL_TOURNAMENT_APPLY";
		public const string SELECT_MEDAL_TOURNAMENT_SCORES = "SELECT_MEDAL_TOURNAMENT_SCORES";
		public const string SELECT_GAME_BREAKDOWN = "SELECT_GAME_BREAKDOWN";
		public const string SELECT_RATING_BREAKDOWN = "SELECT_RATING_BREAKDOWN";

		/// <summary>
		/// A public field with no check, so any string can be stored in it.
		/// </summary>
		public string key;
	}
}
