/*
 * Shows a count as a small label that hides itself at zero and places itself at a fraction of the
 * screen size.
 */
namespace IXTADOR.IxneLio.iOS
{
	using CoreGraphics;
	using System;
	using System.Drawing;
	using UIKit;

	public class ButtonBadge : UILabel
	{
		private readonly Action buttonAction;
		private int normalFontSize;
		private int bigFontSize;
		private int count;
		private bool isButton;

		public ButtonBadge(nfloat x, nfloat y, Action buttonAction)
		{
			this.x = x;
			this.y = y;
			this.buttonAction = buttonAction;
			this.Font = UIFont.FromName("Copperplate-Bold", 12.0F);
			this.TextColor = Colors.PLAYCHESS_TAN;
			this.TextAlignment = UITextAlignment.Center;
			this.Hidden = true;
		}

		public readonly nfloat x;
		public readonly nfloat y;

		public int Count
		{ 
			set
			{
				this.count = value;
				Refresh();
			}
		}

		public bool IsButton
		{ 
			set
			{
				this.isButton = value;
				Refresh();
			}
		}

		private void Refresh()
		{
			this.Hidden = count == 0;
			this.Text = count.ToString();

			var sc = UIScreen.MainScreen.ApplicationFrame.Size;
			// x and y are fractions of the application frame: x 0.5 on a 320-point-wide frame puts
			// the left edge at 160; the size stays 20 by 20.
			this.Frame = new RectangleF((float)(sc.Width * x), (float)(sc.Height * y), 20, 20);
		}

	}
}
