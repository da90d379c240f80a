using UIKit;

namespace IXTADOR.IxneLio.iOS.Views
{
	/// <summary>An alert with a translated title and message and an OK button, for its screen to present.</summary>
	public class AlertView : UIAlertController
	{
		public AlertView(string messageKey, string titleKey, UIViewController owner)
		{
			Title = BusinessInformation.GetTranslationByLanguage(titleKey);
			Message = BusinessInformation.GetTranslationByLanguage(messageKey);
			AddAction(UIAlertAction.Create(BusinessInformation.GetTranslationByLanguage("BUTTON_OK"), UIAlertActionStyle.Default, null));
		}
	}
}
