using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register ("EventVC")]
	partial class EventVC
	{
		[Outlet]
		UIKit.UIButton btnChooseProduct { get; set; }

		[Outlet]
		UIKit.UIButton btnJoin { get; set; }

		[Outlet]
		UIKit.UIButton btnWebsiteLink { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint chooseProductHeight { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint chooseProductTopOffset { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint constraintBottomTextHeight { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint constraintButtonHeight { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint constraintImageHeight { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint constraintTitleHeight { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint constraintTopTextHeight { get; set; }

		[Outlet]
		UIKit.UIImageView image { get; set; }

		[Outlet]
		UIKit.UILabel lblBottomText { get; set; }

		[Outlet]
		UIKit.UILabel lblTitle { get; set; }

		[Outlet]
		UIKit.UILabel lblTopText { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (btnChooseProduct != null) {
				btnChooseProduct.Dispose ();
				btnChooseProduct = null;
			}

			if (btnJoin != null) {
				btnJoin.Dispose ();
				btnJoin = null;
			}

			if (btnWebsiteLink != null) {
				btnWebsiteLink.Dispose ();
				btnWebsiteLink = null;
			}

			if (chooseProductHeight != null) {
				chooseProductHeight.Dispose ();
				chooseProductHeight = null;
			}

			if (chooseProductTopOffset != null) {
				chooseProductTopOffset.Dispose ();
				chooseProductTopOffset = null;
			}

			if (constraintBottomTextHeight != null) {
				constraintBottomTextHeight.Dispose ();
				constraintBottomTextHeight = null;
			}

			if (constraintButtonHeight != null) {
				constraintButtonHeight.Dispose ();
				constraintButtonHeight = null;
			}

			if (constraintImageHeight != null) {
				constraintImageHeight.Dispose ();
				constraintImageHeight = null;
			}

			if (constraintTitleHeight != null) {
				constraintTitleHeight.Dispose ();
				constraintTitleHeight = null;
			}

			if (constraintTopTextHeight != null) {
				constraintTopTextHeight.Dispose ();
				constraintTopTextHeight = null;
			}

			if (image != null) {
				image.Dispose ();
				image = null;
			}

			if (lblBottomText != null) {
				lblBottomText.Dispose ();
				lblBottomText = null;
			}

			if (lblTitle != null) {
				lblTitle.Dispose ();
				lblTitle = null;
			}

			if (lblTopText != null) {
				lblTopText.Dispose ();
				lblTopText = null;
			}
		}
	}
}
