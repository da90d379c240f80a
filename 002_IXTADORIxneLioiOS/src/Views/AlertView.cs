using UIKit;

namespace IXTADOR.IxneLio.iOS.Views
{
	/// <summary>An alert with a translated title and message and an OK button, shown on its screen at once.</summary>
	public class AlertView
	{
		public AlertView(string messageKey, string titleKey, UIViewController owner)
		{
			Utility.ShowMessageBox(BusinessInformation.GetTranslationByLanguage(titleKey), BusinessInformation.GetTranslationByLanguage(messageKey), owner);
		}
	}
}
