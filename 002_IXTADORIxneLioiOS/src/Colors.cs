using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class Colors
	{
		public static readonly UIColor CLEAR = UIColor.Clear;
		public static readonly UIColor BAR_TOP = UIColor.FromRGB(44, 62, 80);
		public static readonly UIColor BAR_BORDER = UIColor.FromRGB(149, 165, 166);
		public static readonly UIColor PLAYCHESS_TAN = UIColor.FromRGB(210, 180, 140);
	}
}
