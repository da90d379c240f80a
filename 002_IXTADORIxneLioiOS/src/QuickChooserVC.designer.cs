using Foundation;
using System.CodeDom.Compiler;

namespace IXTADOR.IxneLio.iOS
{
	partial class QuickChooserVC
	{
		[Outlet]
		UIKit.UIButton btn10 { get; set; }

		[Outlet]
		UIKit.UIButton btn11 { get; set; }

		[Outlet]
		UIKit.UIButton btn12 { get; set; }

		[Outlet]
		UIKit.UIButton btn13 { get; set; }

		[Outlet]
		UIKit.UIButton btn14 { get; set; }

		[Outlet]
		UIKit.UIButton btn15 { get; set; }

		[Outlet]
		UIKit.UIButton btn16 { get; set; }

		[Outlet]
		UIKit.UIButton btn17 { get; set; }

		[Outlet]
		UIKit.UIButton btn18 { get; set; }

		[Outlet]
		UIKit.UIButton btn19 { get; set; }

		[Outlet]
		UIKit.UIButton btn20 { get; set; }

		[Outlet]
		UIKit.UIButton btn21 { get; set; }

		[Outlet]
		UIKit.UIButton btn22 { get; set; }

		[Outlet]
		UIKit.UIButton btn23 { get; set; }

		[Outlet]
		UIKit.UIButton btn24 { get; set; }

		[Outlet]
		UIKit.UIButton btn25 { get; set; }

		[Outlet]
		UIKit.UIButton btn26 { get; set; }

		[Outlet]
		UIKit.UIButton btn5 { get; set; }

		[Outlet]
		UIKit.UIButton btn55 { get; set; }

		[Outlet]
		UIKit.UIButton btn6 { get; set; }

		[Outlet]
		UIKit.UIButton btn65 { get; set; }

		[Outlet]
		UIKit.UIButton btn7 { get; set; }

		[Outlet]
		UIKit.UIButton btn75 { get; set; }

		[Outlet]
		UIKit.UIButton btn8 { get; set; }

		[Outlet]
		UIKit.UIButton btn9 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy10 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy11 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy12 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy13 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy14 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy15 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy16 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy17 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy18 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy19 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy20 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy21 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy22 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy23 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy24 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy25 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy26 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy5 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy55 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy6 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy65 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy7 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy75 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy8 { get; set; }

		[Outlet]
		UIKit.UIImageView trophy9 { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btn10 != null) {
				btn10.Dispose ();
				btn10 = null;
			}

			if (btn11 != null) {
				btn11.Dispose ();
				btn11 = null;
			}

			if (btn12 != null) {
				btn12.Dispose ();
				btn12 = null;
			}

			if (btn13 != null) {
				btn13.Dispose ();
				btn13 = null;
			}

			if (btn14 != null) {
				btn14.Dispose ();
				btn14 = null;
			}

			if (btn15 != null) {
				btn15.Dispose ();
				btn15 = null;
			}

			if (btn16 != null) {
				btn16.Dispose ();
				btn16 = null;
			}

			if (btn17 != null) {
				btn17.Dispose ();
				btn17 = null;
			}

			if (btn18 != null) {
				btn18.Dispose ();
				btn18 = null;
			}

			if (btn19 != null) {
				btn19.Dispose ();
				btn19 = null;
			}

			if (btn20 != null) {
				btn20.Dispose ();
				btn20 = null;
			}

			if (btn21 != null) {
				btn21.Dispose ();
				btn21 = null;
			}

			if (btn22 != null) {
				btn22.Dispose ();
				btn22 = null;
			}

			if (btn23 != null) {
				btn23.Dispose ();
				btn23 = null;
			}

			if (btn24 != null) {
				btn24.Dispose ();
				btn24 = null;
			}

			if (btn25 != null) {
				btn25.Dispose ();
				btn25 = null;
			}

			if (btn26 != null) {
				btn26.Dispose ();
				btn26 = null;
			}

			if (btn5 != null) {
				btn5.Dispose ();
				btn5 = null;
			}

			if (btn55 != null) {
				btn55.Dispose ();
				btn55 = null;
			}

			if (btn6 != null) {
				btn6.Dispose ();
				btn6 = null;
			}

			if (btn65 != null) {
				btn65.Dispose ();
				btn65 = null;
			}

			if (btn7 != null) {
				btn7.Dispose ();
				btn7 = null;
			}

			if (btn75 != null) {
				btn75.Dispose ();
				btn75 = null;
			}

			if (btn8 != null) {
				btn8.Dispose ();
				btn8 = null;
			}

			if (btn9 != null) {
				btn9.Dispose ();
				btn9 = null;
			}

			if (trophy10 != null) {
				trophy10.Dispose ();
				trophy10 = null;
			}

			if (trophy11 != null) {
				trophy11.Dispose ();
				trophy11 = null;
			}

			if (trophy12 != null) {
				trophy12.Dispose ();
				trophy12 = null;
			}

			if (trophy13 != null) {
				trophy13.Dispose ();
				trophy13 = null;
			}

			if (trophy14 != null) {
				trophy14.Dispose ();
				trophy14 = null;
			}

			if (trophy15 != null) {
				trophy15.Dispose ();
				trophy15 = null;
			}

			if (trophy16 != null) {
				trophy16.Dispose ();
				trophy16 = null;
			}

			if (trophy17 != null) {
				trophy17.Dispose ();
				trophy17 = null;
			}

			if (trophy18 != null) {
				trophy18.Dispose ();
				trophy18 = null;
			}

			if (trophy19 != null) {
				trophy19.Dispose ();
				trophy19 = null;
			}

			if (trophy20 != null) {
				trophy20.Dispose ();
				trophy20 = null;
			}

			if (trophy21 != null) {
				trophy21.Dispose ();
				trophy21 = null;
			}

			if (trophy22 != null) {
				trophy22.Dispose ();
				trophy22 = null;
			}

			if (trophy23 != null) {
				trophy23.Dispose ();
				trophy23 = null;
			}

			if (trophy24 != null) {
				trophy24.Dispose ();
				trophy24 = null;
			}

			if (trophy25 != null) {
				trophy25.Dispose ();
				trophy25 = null;
			}

			if (trophy26 != null) {
				trophy26.Dispose ();
				trophy26 = null;
			}

			if (trophy5 != null) {
				trophy5.Dispose ();
				trophy5 = null;
			}

			if (trophy55 != null) {
				trophy55.Dispose ();
				trophy55 = null;
			}

			if (trophy6 != null) {
				trophy6.Dispose ();
				trophy6 = null;
			}

			if (trophy65 != null) {
				trophy65.Dispose ();
				trophy65 = null;
			}

			if (trophy7 != null) {
				trophy7.Dispose ();
				trophy7 = null;
			}

			if (trophy75 != null) {
				trophy75.Dispose ();
				trophy75 = null;
			}

			if (trophy8 != null) {
				trophy8.Dispose ();
				trophy8 = null;
			}

			if (trophy9 != null) {
				trophy9.Dispose ();
				trophy9 = null;
			}
		}
	}
}
