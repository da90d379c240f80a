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
	}
}
