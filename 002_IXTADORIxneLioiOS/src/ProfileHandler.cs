using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public class ProfileHandler
	{
		public void Present (nint section, UINavigationController navigationController)
		{
			navigationController.PushViewController (Constants.MainStoryboard.InstantiateViewController ("MyProfileVC"), true);
		}

		public void Logout ()
		{
			Constants.loggedIn = !LoginService.Logout ().Success;
		}

		/// <summary>
		/// Runs onLoggedIn for a signed-in user; anyone else is told to sign in first.
		/// </summary>
		public void CheckHasLoggedIn (Action onLoggedIn)
		{
			if (LocalDataManager.isLoggedIn ())
				onLoggedIn ();
			else
				new UIAlertView (BusinessInformation.GetTranslationByLanguage ("ERROR_TITLE"), BusinessInformation.GetTranslationByLanguage ("ERROR_NOT_LOGGED_IN"), null, BusinessInformation.GetTranslationByLanguage ("BUTTON_OK")).Show ();
		}
	}
}
