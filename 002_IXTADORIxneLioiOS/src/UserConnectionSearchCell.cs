using UIKit;
using Foundation;
using CoreGraphics;
using System;
using IXTADOR.IxneLio.Shared;

namespace IXTADOR.IxneLio.iOS
{
	public class UserConnectionSearchCell : UITableViewCell
	{
		readonly bool iPad;
		private UserConnectionSearchField fakeSearchInput;
		private UIButton invisibleSearchButton;

		public UserConnectionSearchCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
		{
		}

		void InitializeView()
		{
		}

		void InitializeSubviews()
		{
		}

		public void SetTouchEvent(EventHandler eventHandler)
		{
		}

		public override void LayoutSubviews ()
		{
		}

		public override void Draw(CGRect rect)
		{
		}
	}
}
