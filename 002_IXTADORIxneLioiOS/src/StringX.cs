using System;
using System.Threading.Tasks;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class StringX
	{
		/// <summary>The size of a text on one line: the font's size high, and six tenths of it wide for each character.</summary>
		public static CGSize SizeOfString(string text, UIFont font) => new CGSize(text.Length * font.PointSize * 0.6f, font.PointSize);

		public static Task<bool> AsBool(this string text) => Task.FromResult(text == "true");

		public static string AppendExtension(this string name, string extension) => name + "_" + extension;

		public static string ExtractFilename(this string url) => url.Substring(url.LastIndexOf('/') + 1);

		/// <summary>Numbers of a thousand and more as "1.2K" or "3.4M" with the decimals; smaller ones as they are.</summary>
		public static string FormatOnlyLargeNumber(double number, int decimals)
		{
			var format = "F" + decimals;
			if (number >= 1000000)
				return (number / 1000000).ToString(format, System.Globalization.CultureInfo.InvariantCulture) + "M";
			if (number >= 1000)
				return (number / 1000).ToString(format, System.Globalization.CultureInfo.InvariantCulture) + "K";
			return number.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>Buys a product not owned yet; for one owned already, shows what it brings.</summary>
		public static void PurchaseOrViewAchievements(this string productId, UINavigationController navigation, Action purchase, Action viewAchievements, object sender, object context)
		{
			if (InternalProductHandler.HasProduct(productId))
				viewAchievements();
			else
				purchase();
		}
	}
}
