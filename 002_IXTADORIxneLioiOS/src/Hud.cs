/*
 * A full-screen large spinner is added to the key window and removed again through one static
 * field. An AlertMessage shows a caption and a message as a message box over the current
 * controller.
 */
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// A large spinner over the whole screen while the store answers.
	/// </summary>
	public static class Hud
	{
		static UIActivityIndicatorView spinner;

		public static void ShowHud ()
		{
			// ShowHud and HideHud must alternate. A second ShowHud overwrites the field, and
			// HideHud then removes only the newest spinner.
			spinner = new UIActivityIndicatorView (UIActivityIndicatorViewStyle.WhiteLarge) { Frame = UIScreen.MainScreen.Bounds };
			UIApplication.SharedApplication.KeyWindow.AddSubview (spinner);
			spinner.StartAnimating ();
		}

		public static void HideHud ()
		{
			// Before the first ShowHud the field is null, and both calls do nothing.
			spinner?.StopAnimating ();
			spinner?.RemoveFromSuperview ();
		}
	}

	public class AlertMessage
	{
		public string Caption;

		public string Message;

		public void Show () => Utility.ShowMessageBox (Caption, Message, Application.CurrentController);
	}
}
