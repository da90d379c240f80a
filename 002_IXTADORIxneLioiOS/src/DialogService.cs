using System.Threading.Tasks;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Popups shown on the main thread from any thread; each task ends when a button is chosen.
	/// </summary>
	public class DialogService
	{
		public static DialogService Instance { get; } = new DialogService ();

		/// <summary>
		/// A yes/no popup; true for yes.
		/// </summary>
		public Task<bool> ShowPopup (UIViewController controller, string title, string message)
		{
			return Show (controller, title, message, BusinessInformation.GetTranslationByLanguage ("BUTTON_YES"), BusinessInformation.GetTranslationByLanguage ("BUTTON_NO"));
		}

		public Task ShowPopupAlert (UIViewController controller, string title, string message)
		{
			return Show (controller, title, message, BusinessInformation.GetTranslationByLanguage ("BUTTON_OK"));
		}

		static Task<bool> Show (UIViewController controller, string title, string message, params string[] buttons)
		{
			var chosen = new TaskCompletionSource<bool> ();
			controller.BeginInvokeOnMainThread (() => {
				var alert = UIAlertController.Create (title, message, UIAlertControllerStyle.Alert);
				for (int i = 0; i < buttons.Length; i++) {
					var first = i == 0;
					alert.AddAction (UIAlertAction.Create (buttons[i], UIAlertActionStyle.Default, a => chosen.SetResult (first)));
				}
				controller.PresentViewController (alert, true, null);
			});
			return chosen.Task;
		}
	}
}
