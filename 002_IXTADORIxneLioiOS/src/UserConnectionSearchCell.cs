/*
 * A cell that looks like a search box but takes taps through a clear button laid over it. The
 * field has user interaction disabled, so touches reach the button, whose TouchUpInside handlers
 * come from SetTouchEvent.
 */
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
			// InitializeView must run first, because InitializeSubviews adds fakeSearchInput to
			// the content view.
			InitializeView ();
			InitializeSubviews ();
		}

		void InitializeView()
		{
			fakeSearchInput = new UserConnectionSearchField { Placeholder = "Find Users", UserInteractionEnabled = false };
		}

		void InitializeSubviews()
		{
			invisibleSearchButton = new UIButton { BackgroundColor = UIColor.Clear };
			ContentView.AddSubviews (fakeSearchInput, invisibleSearchButton);
		}

		public void SetTouchEvent(EventHandler eventHandler)
		{
			// Handlers accumulate, so calling this twice with the same handler runs it twice per
			// tap.
			invisibleSearchButton.TouchUpInside += eventHandler;
		}

		public override void LayoutSubviews ()
		{
		}

		public override void Draw(CGRect rect)
		{
		}
	}
}
