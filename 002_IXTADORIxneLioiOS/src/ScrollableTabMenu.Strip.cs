/*
 * Places a strip of 120-point tab buttons along the parent's bottom edge, with a square arrow
 * button at its right. The strip keeps the selected index and forwards each tap through its
 * changed callback to OnMenuChanged. That callback is read when the tap happens, so it can be set
 * after construction.
 */
using System;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The strip form: tabs along the bottom of a screen and an arrow at their right; a tab tells OnMenuChanged.
	/// </summary>
	public partial class ScrollableTabMenu
	{
		public readonly TabStrip View;
		public readonly UIButton RightArrow;
		public Action<int> OnMenuChanged;

		public ScrollableTabMenu (UIView parent, int height, nfloat spacing, int startIndex) : base (CGRect.Empty)
		{
			// A parent 568 tall with a height of 50 puts the strip at y 518.
			View = new TabStrip (new CGRect (0, parent.Frame.Height - height, parent.Frame.Width, height), spacing, startIndex, index => OnMenuChanged?.Invoke (index));
			RightArrow = new UIButton (new CGRect (parent.Frame.Width - height, 0, height, height));
			RightArrow.SetTitle ("→", UIControlState.Normal);
			View.AddSubview (RightArrow);
		}

		public class TabStrip : UIView
		{
			readonly nfloat spacing;
			readonly Action<int> changed;

			public TabStrip (CGRect rect, nfloat spacing, int startIndex, Action<int> changed) : base (rect)
			{
				this.spacing = spacing;
				this.changed = changed;
				CurrentIndex = startIndex;
			}

			public int CurrentIndex { get; private set; }

			public void AddTab (string title)
			{
				// RightArrow is already the first subview, so the first tab gets index 0, and tab
				// 2 sits at x spacing + 240.
				var index = Subviews.Length - 1;
				var button = new UIButton (new CGRect (spacing + index * 120, 0, 120 - spacing, Frame.Height)) { Selected = index == CurrentIndex };
				button.SetTitle (title, UIControlState.Normal);
				button.TouchUpInside += (s, e) => {
					// Every button except the tapped one is deselected, RightArrow included.
					foreach (var tab in Subviews)
						if (tab is UIButton other)
							other.Selected = other == button;
					CurrentIndex = index;
					changed (index);
				};
				AddSubview (button);
			}
		}
	}
}
