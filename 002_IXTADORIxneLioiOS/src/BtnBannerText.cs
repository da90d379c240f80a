using System;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The text of a banner, shown as a button.</summary>
	public class BtnBannerText : UIButton
	{
		public BtnBannerText(CGRect frame) : base(frame)
		{
		}

		public BtnBannerText()
		{
		}

		public string Text
		{
			get { return CurrentTitle; }
			set { SetTitle(value, UIControlState.Normal); }
		}

		public UILabel Label => TitleLabel;

		public nfloat ButtonWidth { get; set; }

		/// <summary>
		/// The button at frame, its label width by height.
		/// </summary>
		public void SetButtonSize(int width, int height, CGRect frame)
		{
			Frame = frame;
			TitleLabel.Frame = new CGRect(0, 0, width, height);
		}

		/// <summary>Run when the banner's button is touched.</summary>
		public Action Action
		{
			set { TouchUpInside += (s, e) => value?.Invoke(); }
		}
	}
}
