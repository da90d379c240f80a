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

		/// <summary>Run when the banner's button is touched.</summary>
		public Action Action
		{
			set { TouchUpInside += (s, e) => value?.Invoke(); }
		}
	}
}
