using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class Colors
	{
		public static readonly UIColor CLEAR = UIColor.Clear;
		public static readonly UIColor BAR_TOP = UIColor.FromRGB(44, 62, 80);
		public static readonly UIColor BAR_BORDER = UIColor.FromRGB(149, 165, 166);

		public static class Background
		{
			public static readonly UIColor CellWithTransparency = UIColor.FromRGBA(255, 255, 255, 230);
			public static readonly UIColor Red = UIColor.FromRGB(192, 57, 43);
		}

		public static class Font
		{
			public static readonly UIColor Dark = UIColor.FromRGB(44, 62, 80);
			public static readonly UIColor White = UIColor.White;
		}
	}
}
