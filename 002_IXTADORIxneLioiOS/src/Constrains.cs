using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class Constrains
	{
		const float IPadScale = 1.5f;

		public static void resizeFont (UIButton button, float size, bool iPad)
		{
			button.TitleLabel.Font = (button.TitleLabel.Font ?? UIFont.SystemFontOfSize (size)).WithSize (iPad ? size * IPadScale : size);
		}

		public static void resizeFont (UILabel label, float size, bool iPad)
		{
			label.Font = (label.Font ?? UIFont.SystemFontOfSize (size)).WithSize (iPad ? size * IPadScale : size);
		}

		/// <summary>
		/// Sets the constraints to the size, scaled on an iPad, and returns it.
		/// </summary>
		public static nfloat resizeTag (NSLayoutConstraint[] constraints, int size)
		{
			nfloat scaled = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad ? size * IPadScale : size;
			foreach (var constraint in constraints)
				constraint.Constant = scaled;
			return scaled;
		}

		/// <summary>
		/// Shows the field's alert marker and colours the field.
		/// </summary>
		public static void warningColorsLogin (UIImageView marker, UITextField field)
		{
			marker.Image = UIImage.FromFile (Constants.YellowAlert);
			marker.Hidden = false;
			field.BackgroundColor = UIColor.FromRGB (255, 244, 179);
		}

		public static void hideErrorsLogin (UIImageView marker, UITextField field)
		{
			marker.Hidden = true;
			field.BackgroundColor = UIColor.White;
		}
	}
}
