/*
 * Shared named colours for the app, grouped into nested classes by use. Each is a static readonly
 * field, built once when the class is first used and then reused on every access.
 */
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class Colors
	{
		public static readonly UIColor CLEAR = UIColor.Clear;
		public static readonly UIColor BAR_TOP = UIColor.FromRGB(44, 62, 80);
		public static readonly UIColor BAR_BORDER = UIColor.FromRGB(149, 165, 166);
		public static readonly UIColor PLAYCHESS_TAN = UIColor.FromRGB(210, 180, 140);
		public static readonly UIColor IXNELIO_PURPLE = UIColor.FromRGB(102, 51, 153);
		public static readonly UIColor IXNELIO_TEAL = UIColor.FromRGB(0, 150, 136);
		public static readonly UIColor IXNELIO_DARKER_WHITE = UIColor.FromRGB(245, 245, 245);

		public static class Background
		{
			public static readonly UIColor LightGray = UIColor.FromRGB(239, 239, 244);
			public static readonly UIColor Red = UIColor.FromRGB(231, 76, 60);
			public static readonly UIColor Cell = UIColor.FromRGB(247, 247, 247);
			/// <summary>
			/// Alpha 230 of 255 makes this cell colour about 90% opaque.
			/// </summary>
			public static readonly UIColor CellWithTransparency = UIColor.FromRGBA(247, 247, 247, 230);
		}

		public static class Font
		{
			public static readonly UIColor White = UIColor.White;
			public static readonly UIColor Dark = UIColor.FromRGB(51, 51, 51);
			public static readonly UIColor Medium = UIColor.FromRGB(128, 128, 128);
			public static readonly UIColor Light = UIColor.FromRGB(242, 242, 242);
		}

		public static class Precise
		{
			/// <summary>
			/// Alpha 160 of 255 makes this black about 63% opaque.
			/// </summary>
			public static readonly UIColor TransparentBlack = UIColor.FromRGBA(0, 0, 0, 160);
		}

		public static class Cell
		{
			public static readonly UIColor LightBorder = UIColor.FromRGB(221, 221, 221);
		}
	}
}
