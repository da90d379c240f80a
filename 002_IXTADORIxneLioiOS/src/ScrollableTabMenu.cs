/*
 * A UIScrollView tab menu that tracks the selected tab by button Tag. TabSelected clears the
 * menu's subviews and replays a TouchUpInside on every button whose Tag matches. Draw then marks
 * each button selected or deselected by comparing its Tag with SelectedButtonIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using CoreGraphics;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	public partial class ScrollableTabMenu : UIScrollView
	{
		public readonly List<string> Names;
		public List<UIButton> Buttons;
		public List<nfloat> ButtonLocations;

		private readonly bool iPad;
		private readonly int tabMargin;
		private nfloat tabFontSize;
		private bool seperator;

		public int SelectedButtonIndex { get; set; }
		/// <summary>
		/// Capitalizes the first character, for example "videos" becomes "Videos"; an empty string
		/// throws, because input[0] is out of range.
		/// </summary>
		static Converter<string, string> firstWordToUpper = input => char.ToUpper(input[0]) + input.Substring(1);

		public void SetButtonLayout(EventHandler touchUpInside)
		{
			SetLayoutMargins(TabBar.CloseTabButtonWidth, CloseTabButton.FontSize, UIControlEvent.TouchUpInside, touchUpInside);
		}

		public void TabSelected(int tag)
		{
			// Buttons still holds the button references after they leave the view, so the replayed
			// event still reaches their handlers.
			foreach (var subview in Subviews)
				subview.RemoveFromSuperview();

			Array.ForEach(Buttons.Where(button => button.Tag == tag).ToArray(), button => button.SendActionForControlEvents(UIControlEvent.TouchUpInside));
		}

		void TabSelected(object sender, EventArgs e)
		{
			// The sender must be a UIButton; any other sender makes the cast null, and reading Tag
			// then throws.
			var tag = (sender as UIButton).Tag;
			TabSelected((int)tag);
		}

		public override void Draw(CGRect rect)
		{
			foreach (var button in Buttons)
			{
				// This comparison requires each button's Tag to equal its tab index.
				if (button.Tag == SelectedButtonIndex)
					button.Select();
				else
					button.Deselect();
			}

			base.Draw(rect);
		}
	}
}
