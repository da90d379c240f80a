using Chess;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Business.ViewObjects;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>The texts of a finished game, told for a side.</summary>
	public static class GameViewComponents
	{
		public const int GM_WIN = 1;

		/// <summary>True for the side the user plays.</summary>
		public static bool IsPlayerSide (int color) => color == Global.controllerCenter.GameData.MyColor;

		public static WinRest getRestStateForPlayer (int state, int color)
		{
			var side = color == Pieces.White ? "WHITE" : "BLACK";
			return new WinRest {
				Title = BusinessInformation.GetTranslationByLanguage (IsPlayerSide (color) ? "GAME_WON_TITLE" : "GAME_LOST_TITLE"),
				RestString = BusinessInformation.GetTranslationByLanguage ("GAME_WON_" + side)
			};
		}
	}

	public static class mediaPathMaker
	{
		public static string GameshareThumbnail () => "gameshare_thumbnail.png";
	}
}
