using System.Collections.Generic;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public enum TutorialName
	{
		HowToWin
	}

	/// <summary>The how-to tutorials, shown over the screen on top; one at a time.</summary>
	public static class HowToPlayView
	{
		static TutorialOverlay shown;

		/// <summary>Observes the start of a tutorial; none while no tutorial is shown.</summary>
		public static NSObject BeginNotification;

		public static void QueueTutorial (TutorialName name)
		{
			if (shown != null && shown.Superview != null)
				return;
			var popUps = new LinkedList<TutorialPopUp> ();
			popUps.AddLast (new TutorialPopUp { Title = BusinessInformation.GetTranslationByLanguage ("TUTORIAL_HOWTOWIN_TITLE"), Description = BusinessInformation.GetTranslationByLanguage ("TUTORIAL_HOWTOWIN"), HideArrow = true, ImagePath = "Tutorial/checkmate" });
			popUps.AddLast (new TutorialPopUp { Title = BusinessInformation.GetTranslationByLanguage ("TUTORIAL_HOWTOWIN_TITLE"), Description = BusinessInformation.GetTranslationByLanguage ("TUTORIAL_HOWTOWIN_PRACTICE"), HideArrow = true, TwoButtonDialog = true });
			var view = UIApplication.SharedApplication.TopViewController ().View;
			shown = new TutorialOverlay (view.Bounds, popUps, null);
			view.AddSubview (shown);
		}
	}
}
