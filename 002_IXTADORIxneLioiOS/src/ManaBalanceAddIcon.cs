/*
 * Image view showing the bundled "Icon_AddMana" image at the given frame.
 */
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The "+" beside a mana balance.</summary>
	public class ManaBalanceAddIcon : UIImageView
	{
		public ManaBalanceAddIcon(CGRect frame) : base(frame)
		{
			// UIImage.FromBundle returns null for a missing asset, which leaves the view empty.
			Image = UIImage.FromBundle("Icon_AddMana");
		}
	}
}
