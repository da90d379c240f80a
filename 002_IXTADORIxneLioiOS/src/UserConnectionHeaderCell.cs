/*
 * A header cell for the connections list that shows its caption in the default text label.
 */
using UIKit;
using Foundation;
using CoreGraphics;
using IXTADOR.IxneLio.Shared;

namespace IXTADOR.IxneLio.iOS
{
	public class UserConnectionHeaderCell : UITableViewCell
	{
		readonly bool iPad;

		public UserConnectionsTableType tableType;

		public UserConnectionHeaderCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
		{
		}

		public void UpdateCell (string text)
		{
			TextLabel.Text = text;
		}

		public void UpdateCell (UserConnectionsTableType type, int count)
		{
			// Any type other than UserConnectionFollowers gets "Following"; for example,
			// UserConnectionFollowers with 12 reads "Followers 12".
			UpdateCell ((type == UserConnectionsTableType.UserConnectionFollowers ? "Followers " : "Following ") + count);
		}

		public override void LayoutSubviews ()
		{
		}
	}
}
