/*
 * Lays out equal-width tab buttons in a 44-point row above a PagerView that fills the rest of the
 * frame. Names, Buttons and ButtonLocations grow together in SetMenu, so one index reaches a tab's
 * title, button and x position. A tap passes the button's Tag to ShowTab, which shows that tab's
 * cached page and then calls OnTabClickBlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The tab titles as buttons over a pager that keeps one page view for each tab; a tab's button shows its page and tells OnTabClickBlock.
	/// </summary>
	public partial class ScrollableTabMenu
	{
		public readonly PagerView PagerView;

		public Action<int> OnTabClickBlock;

		public ScrollableTabMenu (CGRect rect) : base (rect)
		{
			Names = new List<string> ();
			Buttons = new List<UIButton> ();
			ButtonLocations = new List<nfloat> ();
			tabMargin = 8;
			PagerView = new PagerView (new CGRect (0, 44, rect.Width, rect.Height - 44));
		}

		/// <summary>
		/// The start tab is chosen once the caller has set OnTabClickBlock.
		/// </summary>
		public void SetMenu (List<NSString> titles, int startIndex)
		{
			nfloat x = tabMargin;
			foreach (var title in titles) {
				// Tag is the count before the add, so it equals the button's index. With a
				// 320-point frame and 4 titles, each button is 72 wide, at x 8, 88, 168 and 248.
				var button = new UIButton (new CGRect (x, 0, Frame.Width / titles.Count - tabMargin, 44)) { Tag = Buttons.Count };
				button.SetTitle (firstWordToUpper (title.ToString ()), UIControlState.Normal);
				// Reads Tag when the tap happens rather than capturing a loop counter.
				button.TouchUpInside += (s, e) => ShowTab ((int)button.Tag);
				Names.Add (title.ToString ());
				Buttons.Add (button);
				ButtonLocations.Add (x);
				x += Frame.Width / titles.Count;
			}
			BeginInvokeOnMainThread (() => TabSelected (startIndex));
		}

		void ShowTab (int tab)
		{
			AddSubviews (Buttons.ToArray ());
			AddSubview (PagerView);
			SelectedButtonIndex = tab;
			PagerView.Show (tab);
			SetNeedsDisplay ();
			OnTabClickBlock?.Invoke (tab);
		}

		void SetLayoutMargins (nfloat closeTabButtonWidth, nfloat fontSize, UIControlEvent events, EventHandler touchUpInside)
		{
			tabFontSize = fontSize;
			foreach (var button in Buttons)
				button.AddTarget (touchUpInside, events);
		}
	}

	public class PagerView : UIView
	{
		readonly Dictionary<int, UIView> pages = new Dictionary<int, UIView> ();

		public PagerView (CGRect rect) : base (rect)
		{
		}

		/// <summary>
		/// Makes a page the size of the pager on the first request and returns that same view
		/// afterwards, so a page keeps whatever was added to it.
		/// </summary>
		public UIView GetCachedPageViewForIndex (int index)
		{
			if (!pages.ContainsKey (index))
				pages[index] = new UIView (Bounds);
			return pages[index];
		}

		public void Show (int index)
		{
			// Clears every subview first, so only the chosen page is shown.
			foreach (var page in Subviews)
				page.RemoveFromSuperview ();
			AddSubview (GetCachedPageViewForIndex (index));
		}
	}

	public static class TabBar
	{
		public static readonly nfloat CloseTabButtonWidth = 24;
	}

	public static class CloseTabButton
	{
		public static readonly nfloat FontSize = 14;
	}

	public static class TabButtonX
	{
		public static void Select (this UIButton button) => button.Selected = true;

		public static void Deselect (this UIButton button) => button.Selected = false;
	}
}
