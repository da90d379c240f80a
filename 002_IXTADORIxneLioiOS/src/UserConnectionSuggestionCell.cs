/*
 * A suggestion row cell whose content changes only through UpdateCell, which sets the default text
 * label.
 */
using CoreGraphics;
using UIKit;
using Foundation;
using IXTADOR.IxneLio.Shared;

namespace IXTADOR.IxneLio.iOS
{
	public class UserConnectionSuggestionCell : UITableViewCell
	{
		readonly bool iPad;

		public UserConnectionSuggestionCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
		{
		}

		public void UpdateCell (string text)
		{
			TextLabel.Text = text;
		}

		public override void LayoutSubviews ()
		{
		}

		public override void Draw(CGRect rect) {
		}
	}
}
