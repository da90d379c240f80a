/*
 * Scales the shop's fixed layout sizes by the screen width over 375, so on a 750-point screen the
 * promo banner is 750 by 250.
 */
using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The shop's sizes for the screen, measured against a 375-point wide phone.</summary>
	public class RatioGenerator
	{
		public static RatioGenerator SharedInstance { get; } = new RatioGenerator();

		/// <summary>
		/// Read from the main screen on every access and never cached.
		/// </summary>
		private nfloat Ratio => UIScreen.MainScreen.Bounds.Width / 375;

		public nfloat PromoBannerWidth => 375 * Ratio;

		public nfloat PromoBannerHeight => 125 * Ratio;

		public nfloat FooterViewWidth => Ratio;

		public nfloat FooterViewHeight => 100 * Ratio;

		public nfloat FooterViewY => 25 * Ratio;

		public nfloat ContinueShippingX => 150 * Ratio;

		public nfloat ContinueShippingY => 70 * Ratio;
	}
}
