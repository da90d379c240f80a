/*
 * Popup view with a single centred label filling its frame. The label's text comes from the
 * translation key GAMEOVER_MANA_REWARD.
 */
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The popup telling the mana a game earned.</summary>
	public class ManaRewardView : UIView
	{
		UILabel rewardLabel;

		public ManaRewardView (CGRect frame) : base (frame)
		{
			// Positioned in the view's own coordinates at 0,0, with the frame's size.
			rewardLabel = new UILabel (new CGRect (0, 0, frame.Width, frame.Height));
			rewardLabel.TextAlignment = UITextAlignment.Center;
			// Set once in the constructor, so a later language change does not update it.
			rewardLabel.Text = BusinessInformation.GetTranslationByLanguage ("GAMEOVER_MANA_REWARD");
			AddSubview (rewardLabel);
		}
	}
}
