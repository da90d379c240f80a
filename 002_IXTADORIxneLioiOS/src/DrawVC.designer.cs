using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register ("DrawVC")]
	partial class DrawVC
	{
		[Outlet]
		UIKit.UIButton btn3 { get; set; }

		[Outlet]
		UIKit.UIButton btnPlayAgain { get; set; }

		[Outlet]
		UIKit.UIButton btnShare { get; set; }

		[Outlet]
		UIKit.UILabel lblQuote { get; set; }

		[Outlet]
		UIKit.UILabel lblSignature { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (btn3 != null) {
				btn3.Dispose ();
				btn3 = null;
			}

			if (btnPlayAgain != null) {
				btnPlayAgain.Dispose ();
				btnPlayAgain = null;
			}

			if (btnShare != null) {
				btnShare.Dispose ();
				btnShare = null;
			}

			if (lblQuote != null) {
				lblQuote.Dispose ();
				lblQuote = null;
			}

			if (lblSignature != null) {
				lblSignature.Dispose ();
				lblSignature = null;
			}
		}
	}
}
