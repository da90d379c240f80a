/*
 * An invite row cell that shows a title in the default label, a per-row social icon and a
 * disclosure icon loaded from the app bundle.
 */
using UIKit;
using Foundation;
using CoreGraphics;
using IXTADOR.IxneLio.Shared;

namespace IXTADOR.IxneLio.iOS
{
	public class UserConnectionInviteCell : UITableViewCell
	{
		readonly bool iPad;
		private readonly UILabel titleText;
		private readonly UIImageView
			socialIconImageView,
			disclosureIconImageView;

		public UserConnectionInviteCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
		{
			titleText = TextLabel;
			// The disclosure image is loaded once here, while the social icon is set for each row
			// in UpdateCell.
			ContentView.AddSubviews (socialIconImageView = new UIImageView (), disclosureIconImageView = new UIImageView (UIImage.FromBundle ("Images/disclosure")));
		}

		public void UpdateCell (string text, string iconLocation)
		{
			titleText.Text = text;
			// FromBundle returns null for a missing resource, which leaves the icon view empty.
			socialIconImageView.Image = UIImage.FromBundle (iconLocation);
		}

		public override void Draw(CGRect rect)
		{
		}

		public override void LayoutSubviews ()
		{
		}
	}
}
