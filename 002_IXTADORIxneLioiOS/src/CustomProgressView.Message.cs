/*
 * Adds a centred message label to the progress view and derives progress from messages of the form
 * "n/m". Each constructor chains to another with 4 and then adds the label. Initialize should run
 * after ProgressMessage and the offsets are set.
 */
using System;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The progress with its message ("n/m"), which also gives the progress, at the offsets inside the view.
	/// </summary>
	public partial class CustomProgressView
	{
		readonly UILabel messageLabel = new UILabel { TextAlignment = UITextAlignment.Center };

		public CustomProgressView() : this(4)
		{
			AddSubview(messageLabel);
		}

		public CustomProgressView(CGRect rect) : this(rect, 4)
		{
			AddSubview(messageLabel);
		}

		public string ProgressMessage
		{
			get { return messageLabel.Text; }
			set { messageLabel.Text = value; }
		}

		public nfloat HorizontalOffset { get; set; }

		public nfloat VerticalOffset { get; set; }

		public void Initialize()
		{
			// The bar view is created only on the first call, so repeated calls reuse it.
			if (progressBar == null)
			{
				progressBar = new UIView();
				AddSubview(progressBar);
				ProgressTintColor = Colors.IXNELIO_PURPLE;
				TrackTintColor = UIColor.FromRGB(217, 217, 217);
			}
			// The label sits at the offsets and takes the view's full width and height.
			messageLabel.Frame = new CGRect(HorizontalOffset, VerticalOffset, Frame.Width, Frame.Height);
			var parts = (ProgressMessage ?? "").Split('/');
			float done, goal;
			// "3/4" gives 0.75 and "5/4" is capped at 1. A zero goal or text that does not parse
			// leaves progress unchanged.
			if (parts.Length == 2 && float.TryParse(parts[0], out done) && float.TryParse(parts[1], out goal) && goal > 0)
				SetProgress(Math.Min(done / goal, 1), false);
		}

		public void SetProgress(float progress)
		{
			this.progress = progress;
			// Requests layout and redraw so the new value shows.
			SetNeedsLayout();
			SetNeedsDisplay();
		}
	}
}
