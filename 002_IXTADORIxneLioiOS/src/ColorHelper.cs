using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class ColorHelper
	{
		public const int BlackAlt = 0x1C1C1E;
		public const int ColorBgGray000 = 0xF2F2F7;

		public static UIColor WithIxneLioGrayColour() => UIColorFromRGB(ColorBgGray000);

		public static UIColor UIColorFromRGB(int rgb) => UIColor.FromRGB((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);

		/// <summary>The app's look for a menu button: white title on a rounded dark face.</summary>
		public static void PersonalizeControls(this UIButton button)
		{
			button.SetTitleColor(UIColor.White, UIControlState.Normal);
			button.BackgroundColor = UIColorFromRGB(0x3A3A3C);
			button.Layer.CornerRadius = 8;
		}

		/// <summary>The app's look for a round photo: a thin white ring.</summary>
		public static void PersonalizeRoundControl(this UIImageView image)
		{
			image.Layer.BorderColor = UIColor.White.CGColor;
			image.Layer.BorderWidth = 2;
		}
	}
}
