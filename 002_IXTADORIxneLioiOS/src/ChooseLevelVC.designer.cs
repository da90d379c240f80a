using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register ("ChooseLevelVC")]
	partial class ChooseLevelVC
	{
		[Outlet]
		UIKit.UIButton btnPlay { get; set; }
		
		[Outlet]
		UIKit.UIButton btnSelectMonth { get; set; }
		
		[Outlet]
		UIKit.UIButton btnUpgrade { get; set; }

		[Outlet]
		UIKit.UIButton btnUpgradeBig { get; set; }
		
		[Outlet]
		UIKit.NSLayoutConstraint constraintUpgradeBigHeight { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint constraintUpgradeHeight { get; set; }

		[Outlet]
		UIKit.UIScrollView descriptionScrollView { get; set; }

		[Outlet]
		UIKit.UILabel lblAgePrompt { get; set; }

		[Outlet]
		UIKit.UILabel lblAgeValueEven { get; set; }

		[Outlet]
		UIKit.UILabel lblAgeValueOdd { get; set; }

		[Outlet]
		UIKit.UILabel lblDescriptionEven { get; set; }

		[Outlet]
		UIKit.UILabel lblDescriptionOdd { get; set; }

		[Outlet]
		UIKit.UILabel lblMonthsEven { get; set; }

		[Outlet]
		UIKit.UILabel lblMonthsOdd { get; set; }

		[Outlet]
		UIKit.UILabel lblMonthsPromptEven { get; set; }

		[Outlet]
		UIKit.UILabel lblMonthsPromptOdd { get; set; }

		[Outlet]
		UIKit.UILabel lblUpgradeText { get; set; }

		[Outlet]
		UIKit.UIScrollView scrollView { get; set; }

		[Outlet]
		UIKit.UIImageView trophyEven { get; set; }

		[Outlet]
		UIKit.UIImageView trophyOdd { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (btnPlay != null) {
				btnPlay.Dispose ();
				btnPlay = null;
			}

			if (btnSelectMonth != null) {
				btnSelectMonth.Dispose ();
				btnSelectMonth = null;
			}

			if (btnUpgrade != null) {
				btnUpgrade.Dispose ();
				btnUpgrade = null;
			}

			if (btnUpgradeBig != null) {
				btnUpgradeBig.Dispose ();
				btnUpgradeBig = null;
			}

			if (constraintUpgradeBigHeight != null) {
				constraintUpgradeBigHeight.Dispose ();
				constraintUpgradeBigHeight = null;
			}

			if (constraintUpgradeHeight != null) {
				constraintUpgradeHeight.Dispose ();
				constraintUpgradeHeight = null;
			}

			if (descriptionScrollView != null) {
				descriptionScrollView.Dispose ();
				descriptionScrollView = null;
			}

			if (lblAgePrompt != null) {
				lblAgePrompt.Dispose ();
				lblAgePrompt = null;
			}

			if (lblAgeValueEven != null) {
				lblAgeValueEven.Dispose ();
				lblAgeValueEven = null;
			}

			if (lblAgeValueOdd != null) {
				lblAgeValueOdd.Dispose ();
				lblAgeValueOdd = null;
			}

			if (lblDescriptionEven != null) {
				lblDescriptionEven.Dispose ();
				lblDescriptionEven = null;
			}

			if (lblDescriptionOdd != null) {
				lblDescriptionOdd.Dispose ();
				lblDescriptionOdd = null;
			}

			if (lblMonthsEven != null) {
				lblMonthsEven.Dispose ();
				lblMonthsEven = null;
			}

			if (lblMonthsOdd != null) {
				lblMonthsOdd.Dispose ();
				lblMonthsOdd = null;
			}

			if (lblMonthsPromptEven != null) {
				lblMonthsPromptEven.Dispose ();
				lblMonthsPromptEven = null;
			}

			if (lblMonthsPromptOdd != null) {
				lblMonthsPromptOdd.Dispose ();
				lblMonthsPromptOdd = null;
			}

			if (lblUpgradeText != null) {
				lblUpgradeText.Dispose ();
				lblUpgradeText = null;
			}

			if (scrollView != null) {
				scrollView.Dispose ();
				scrollView = null;
			}

			if (trophyEven != null) {
				trophyEven.Dispose ();
				trophyEven = null;
			}

			if (trophyOdd != null) {
				trophyOdd.Dispose ();
				trophyOdd = null;
			}
		}
	}
}
