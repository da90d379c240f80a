/*
 * Shared UI constants: colours built from 0–255 RGB components, two body font sizes, a
 * one-character spacing string, a challenge label, and two segue identifiers.
 */
using UIKit;

namespace IXTADOR.IxneLio.Shared
{
	public static class Constants
	{
		/// <summary>
		/// Info.plist setting: "true" where the store may sell in-app items.
		/// </summary>
		public const string ALLOW_PURCHASE_ITEMS = "AllowPurchaseItems";

		public static readonly UIColor MuddyGreen = UIColor.FromRGB (94, 110, 60);
		public static readonly UIColor WaterGreen = UIColor.FromRGB (120, 190, 170);
		public static readonly UIColor White = UIColor.White;
		public static readonly UIColor Gray = UIColor.Gray;

		public const float x3Body = 15;
		public const float x4Body = 17;

		public const string Space150 = "\u2003";

		public const string independentChallenge = "Independent challenge";

		/// <summary>
		/// These identifiers must match the segue names in the storyboard for the segues to be
		/// found.
		/// </summary>
		public const string segLogin = "segLogin";
		public const string segRegister = "segRegister";
	}
}
