using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register ("RegisterVC")]
	partial class RegisterVC
	{
		[Outlet]
		UIButton btnCountry { get; set; }

		[Outlet]
		UIButton btnGender { get; set; }

		[Outlet]
		UIButton btnMonth { get; set; }

		[Outlet]
		UIButton btnRegister { get; set; }

		[Outlet]
		UIButton btnRules { get; set; }

		[Outlet]
		NSLayoutConstraint constraintSmallTextHeight { get; set; }

		[Outlet]
		UIImageView imgErrorCountry { get; set; }

		[Outlet]
		UIImageView imgErrorMonth { get; set; }

		[Outlet]
		UIImageView imgErrorNickname { get; set; }

		[Outlet]
		UIImageView imgErrorPassword1 { get; set; }

		[Outlet]
		UIImageView imgErrorPassword2 { get; set; }

		[Outlet]
		UIImageView imgErrorUsername { get; set; }

		[Outlet]
		UIImageView imgErrorYear { get; set; }

		[Outlet]
		UILabel lblInfoTitle { get; set; }

		[Outlet]
		UIScrollView scrollView { get; set; }

		[Outlet]
		UITextField txtNickname { get; set; }

		[Outlet]
		UITextField txtPassword1 { get; set; }

		[Outlet]
		UITextField txtPassword2 { get; set; }

		[Outlet]
		UITextField txtUsername { get; set; }

		[Outlet]
		UITextField txtYear { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnCountry != null) {
				btnCountry.Dispose ();
				btnCountry = null;
			}

			if (btnGender != null) {
				btnGender.Dispose ();
				btnGender = null;
			}

			if (btnMonth != null) {
				btnMonth.Dispose ();
				btnMonth = null;
			}

			if (btnRegister != null) {
				btnRegister.Dispose ();
				btnRegister = null;
			}

			if (btnRules != null) {
				btnRules.Dispose ();
				btnRules = null;
			}

			if (constraintSmallTextHeight != null) {
				constraintSmallTextHeight.Dispose ();
				constraintSmallTextHeight = null;
			}

			if (imgErrorCountry != null) {
				imgErrorCountry.Dispose ();
				imgErrorCountry = null;
			}

			if (imgErrorMonth != null) {
				imgErrorMonth.Dispose ();
				imgErrorMonth = null;
			}

			if (imgErrorNickname != null) {
				imgErrorNickname.Dispose ();
				imgErrorNickname = null;
			}

			if (imgErrorPassword1 != null) {
				imgErrorPassword1.Dispose ();
				imgErrorPassword1 = null;
			}

			if (imgErrorPassword2 != null) {
				imgErrorPassword2.Dispose ();
				imgErrorPassword2 = null;
			}

			if (imgErrorUsername != null) {
				imgErrorUsername.Dispose ();
				imgErrorUsername = null;
			}

			if (imgErrorYear != null) {
				imgErrorYear.Dispose ();
				imgErrorYear = null;
			}

			if (lblInfoTitle != null) {
				lblInfoTitle.Dispose ();
				lblInfoTitle = null;
			}

			if (scrollView != null) {
				scrollView.Dispose ();
				scrollView = null;
			}

			if (txtNickname != null) {
				txtNickname.Dispose ();
				txtNickname = null;
			}

			if (txtPassword1 != null) {
				txtPassword1.Dispose ();
				txtPassword1 = null;
			}

			if (txtPassword2 != null) {
				txtPassword2.Dispose ();
				txtPassword2 = null;
			}

			if (txtUsername != null) {
				txtUsername.Dispose ();
				txtUsername = null;
			}

			if (txtYear != null) {
				txtYear.Dispose ();
				txtYear = null;
			}
		}
	}
}
