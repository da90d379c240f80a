/*
 * Fetches a player's game list through GameStatsService using the stored access token. On success
 * it pushes a new controller that lists each game as a label. On failure it shows a toast over the
 * calling controller's view and pushes nothing.
 */
using System;
using CoreGraphics;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business2;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public enum GameHistoryScreenType { All, CPX }

	/// <summary>
	/// A player's games from the server, one line each; screenType CPX keeps the games against the computer.
	/// </summary>
	public class GameInformationView : UIViewController
	{
		public static async void ShowGamePerfViewWithUserId (string userId, string name, string screenType, UIViewController controller)
		{
			var result = await new GameStatsService (Settings.Instance.AccessToken).GetGames (userId, screenType);
			if (result.ErrorText != null || result.Error != null) {
				MWToast.Show (result.ErrorText ?? NetworkService.service.PrintError (result.Error), superview: controller.View);
				return;
			}
			// screenType is compared with the CPX member's number written as text, "1", to choose
			// the title.
			var view = new GameInformationView { Title = screenType == ((int)GameHistoryScreenType.CPX).ToString () ? "CPX games" : "Games" };
			nfloat y = 0;
			foreach (var game in result.Games)
				view.View.AddSubview (new UILabel (new CGRect (16, y += 30, 300, 30)) { Text = game });
			// The calling controller must sit in a navigation controller for the push to take
			// place.
			controller.NavigationController.PushViewController (view, true);
		}
	}
}
