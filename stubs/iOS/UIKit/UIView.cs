// Stand-in for UIKit's responders, views and controls: a view tree that keeps its state and raises its events.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIResponder : NSObject
	{
		public UIResponder ()
		{
		}

		public UIResponder (IntPtr handle) : base (handle)
		{
		}

		public virtual void TouchesBegan (NSSet touches, UIEvent evt)
		{
		}

		public virtual void TouchesMoved (NSSet touches, UIEvent evt)
		{
		}

		public virtual void TouchesEnded (NSSet touches, UIEvent evt)
		{
		}

		public virtual void TouchesCancelled (NSSet touches, UIEvent evt)
		{
		}

		/// <summary>
		/// Accepts every request here; in UIKit a plain responder refuses, because
		/// CanBecomeFirstResponder is false by default.
		/// </summary>
		public virtual bool BecomeFirstResponder () => true;

		public virtual bool ResignFirstResponder () => true;

		public virtual void ReloadInputViews ()
		{
		}
	}

	public delegate void UICompletionHandler (bool finished);

	[Flags]
	public enum UIViewKeyframeAnimationOptions : ulong
	{
		LayoutSubviews = 1,
	}

	public partial class UIView : UIResponder
	{
		readonly List<UIView> subviews = new List<UIView> ();
		readonly List<UIGestureRecognizer> recognizers = new List<UIGestureRecognizer> ();
		CGRect frame;

		/// <summary>
		/// The outlet name a storyboard gave this view, shown by the driver.
		/// </summary>
		internal string OutletName;

		public UIView ()
		{
		}

		public UIView (IntPtr handle) : base (handle)
		{
		}

		public UIView (CGRect frame)
		{
			this.frame = frame;
		}

		public virtual CGRect Frame {
			get { return frame; }
			set { frame = value; Layer.FrameWithoutAnchors = value; }
		}

		public virtual CGRect Bounds {
			// The bounds origin is always zero and a set origin is dropped; UIKit keeps a settable
			// origin, as scroll views use.
			get { return new CGRect (0, 0, Frame.Width, Frame.Height); }
			set { Frame = new CGRect (Frame.X, Frame.Y, value.Width, value.Height); }
		}

		public CGPoint Center {
			get { return new CGPoint (Frame.GetMidX (), Frame.GetMidY ()); }
			set { Frame = new CGRect (value.X - Frame.Width / 2, value.Y - Frame.Height / 2, Frame.Width, Frame.Height); }
		}

		public virtual bool Hidden { get; set; }

		public virtual nfloat Alpha { get; set; } = 1;

		public virtual UIColor BackgroundColor { get; set; }

		public virtual nint Tag { get; set; }

		public virtual bool UserInteractionEnabled { get; set; } = true;

		public virtual bool ClipsToBounds { get; set; }

		public UIViewContentMode ContentMode { get; set; }

		public CALayer Layer { get; } = new CALayer ();

		public virtual UIViewAutoresizing AutoresizingMask { get; set; }

		public virtual bool AutosizesSubviews { get; set; } = true;

		public virtual UIColor TintColor { get; set; }

		public UIView Superview { get; private set; }

		public UIView[] Subviews => subviews.ToArray ();

		public UIWindow Window {
			get {
				for (var v = this; v != null; v = v.Superview)
					if (v is UIWindow w)
						return w;
				return null;
			}
		}

		public virtual void AddSubview (UIView view)
		{
			view.RemoveFromSuperview ();
			if (Window != null)
				view.WillMoveToWindow (Window);
			subviews.Add (view);
			view.Superview = this;
		}

		public virtual void WillMoveToWindow (UIWindow window)
		{
		}

		public void Add (UIView view) => AddSubview (view);

		public void InsertSubviewBelow (UIView view, UIView siblingSubview) => InsertSubview (view, Math.Max (0, subviews.IndexOf (siblingSubview)));

		public virtual void SizeToFit ()
		{
		}

		public void InsertSubview (UIView view, nint atIndex)
		{
			view.RemoveFromSuperview ();
			subviews.Insert (Math.Min ((int)atIndex, subviews.Count), view);
			view.Superview = this;
		}

		public virtual void RemoveFromSuperview ()
		{
			Superview?.subviews.Remove (this);
			Superview = null;
		}

		public void BringSubviewToFront (UIView view)
		{
			if (subviews.Remove (view))
				subviews.Add (view);
		}

		public void SendSubviewToBack (UIView view)
		{
			if (subviews.Remove (view))
				subviews.Insert (0, view);
		}

		/// <summary>
		/// The guide covers the whole bounds with no insets; UIKit's safe area leaves out the
		/// status bar and home indicator.
		/// </summary>
		public UILayoutGuide SafeAreaLayoutGuide => new UILayoutGuide { TopAnchor = new NSLayoutYAxisAnchor (this), BottomAnchor = new NSLayoutYAxisAnchor (this), LayoutFrame = Bounds };

		public void AddSubviews (params UIView[] views)
		{
			foreach (var v in views)
				AddSubview (v);
		}

		public UIView ViewWithTag (nint tag)
		{
			if (Tag == tag)
				return this;
			return subviews.Select (v => v.ViewWithTag (tag)).FirstOrDefault (v => v != null);
		}

		public void AddGestureRecognizer (UIGestureRecognizer recognizer)
		{
			if (!recognizers.Contains (recognizer))
				recognizers.Add (recognizer);
			recognizer.View = this;
		}

		public void RemoveGestureRecognizer (UIGestureRecognizer recognizer)
		{
			if (recognizers.Remove (recognizer))
				recognizer.View = null;
		}

		public UIGestureRecognizer[] GestureRecognizers => recognizers.ToArray ();

		public virtual bool EndEditing (bool force) => true;

		public virtual CGSize SizeThatFits (CGSize size) => Frame.Size;

		public virtual void UpdateConstraints ()
		{
		}

		public virtual void SetNeedsDisplay ()
		{
		}

		public virtual void SetNeedsLayout ()
		{
		}

		public virtual void LayoutSubviews ()
		{
		}

		public virtual void LayoutIfNeeded ()
		{
		}

		public virtual void DrawRect (CGRect area, UIViewPrintFormatter formatter)
		{
		}

		public virtual void Draw (CGRect rect)
		{
		}

		/// <summary>
		/// Only frame offsets along the superview chain are added and subtracted; UIKit also
		/// applies bounds origins and transforms.
		/// </summary>
		public CGPoint ConvertPointToView (CGPoint point, UIView view)
		{
			var p = point;
			for (var v = this; v != null; v = v.Superview) {
				p = new CGPoint (p.X + v.Frame.X, p.Y + v.Frame.Y);
			}
			if (view != null)
				for (var v = view; v != null; v = v.Superview)
					p = new CGPoint (p.X - v.Frame.X, p.Y - v.Frame.Y);
			return p;
		}

		public static void Animate (double duration, Action animation) => animation ();

		public static void PerformWithoutAnimation (Action actionsWithoutAnimation) => actionsWithoutAnimation ();


		/// <summary>
		/// The change is made at once; as on the phone, the completion runs later on the main loop.
		/// </summary>
		public static void Animate (double duration, Action animation, Action completion)
		{
			animation ();
			if (completion != null)
				IOSHost.MainLoop.Post (completion);
		}

		/// <summary>
		/// The delay and options are ignored and the change is made at once; UIKit waits out the
		/// delay before animating.
		/// </summary>
		public static void Animate (double duration, double delay, UIViewAnimationOptions options, Action animation, Action completion) => Animate (duration, animation, completion);

		public static void AnimateNotify (double duration, double delay, UIViewAnimationOptions options, Action animation, UICompletionHandler completion)
		{
			animation ();
			// The completion runs synchronously, before this returns; UIKit calls it after the
			// animation ends.
			completion?.Invoke (true);
		}

		public static void AnimateKeyframes (double duration, double delay, UIViewKeyframeAnimationOptions options, Action animations, UICompletionHandler completion) => AnimateNotify (duration, delay, 0, animations, completion);

		public static void Transition (UIView withView, double duration, UIViewAnimationOptions options, Action animation, Action completion) => Animate (duration, animation, completion);
	}

	public partial class UIControl : UIView
	{
		public UIControl ()
		{
		}

		public UIControl (IntPtr handle) : base (handle)
		{
		}

		public UIControl (CGRect frame) : base (frame)
		{
		}

		public virtual bool Enabled { get; set; } = true;

		public virtual bool Selected { get; set; }

		public virtual bool Highlighted { get; set; }

		public event EventHandler TouchUpInside;
		public event EventHandler TouchDown;
		public event EventHandler ValueChanged;
		public event EventHandler EditingChanged;
		public event EventHandler EditingDidBegin;
		public event EventHandler EditingDidEnd;

		public void AddTarget (EventHandler notification, UIControlEvent events)
		{
			// Only TouchUpInside, ValueChanged and EditingChanged are wired, so other events
			// passed here are silently dropped; UIKit registers any event.
			if (events.HasFlag (UIControlEvent.TouchUpInside))
				TouchUpInside += notification;
			if (events.HasFlag (UIControlEvent.ValueChanged))
				ValueChanged += notification;
			if (events.HasFlag (UIControlEvent.EditingChanged))
				EditingChanged += notification;
		}

		public void SendActionForControlEvents (UIControlEvent events)
		{
			if (events.HasFlag (UIControlEvent.TouchDown))
				TouchDown?.Invoke (this, EventArgs.Empty);
			if (events.HasFlag (UIControlEvent.TouchUpInside))
				TouchUpInside?.Invoke (this, EventArgs.Empty);
			if (events.HasFlag (UIControlEvent.ValueChanged))
				ValueChanged?.Invoke (this, EventArgs.Empty);
			if (events.HasFlag (UIControlEvent.EditingDidBegin))
				EditingDidBegin?.Invoke (this, EventArgs.Empty);
			if (events.HasFlag (UIControlEvent.EditingChanged))
				EditingChanged?.Invoke (this, EventArgs.Empty);
			if (events.HasFlag (UIControlEvent.EditingDidEnd))
				EditingDidEnd?.Invoke (this, EventArgs.Empty);
		}
	}

	[Flags]
	public enum UIControlEvent : ulong
	{
		TouchDown = 1 << 0,
		TouchUpInside = 1 << 6,
		ValueChanged = 1 << 12,
		EditingDidBegin = 1 << 16,
		EditingChanged = 1 << 17,
		EditingDidEnd = 1 << 18,
		AllEvents = 0xFFFFFFFF,
	}

	[Flags]
	public enum UIControlState : ulong
	{
		Normal = 0,
		Highlighted = 1 << 0,
		Disabled = 1 << 1,
		Selected = 1 << 2,
	}

	public enum UIViewAnimationCurve : long
	{
		EaseInOut,
	}

	[Flags]
	public enum UIViewAnimationOptions : ulong
	{
		CurveEaseInOut = 0,
		AllowUserInteraction = 1 << 1,
		CurveEaseIn = 1 << 16,
		CurveEaseOut = 2 << 16,
		TransitionCurlUp = 3 << 20,
		BeginFromCurrentState = 1 << 2,
		TransitionCurlDown = 4 << 20,
	}

	[Flags]
	public enum UIViewAutoresizing : ulong
	{
		None = 0,
		FlexibleLeftMargin = 1,
		FlexibleWidth = 2,
		FlexibleRightMargin = 4,
		FlexibleTopMargin = 8,
		FlexibleHeight = 16,
		FlexibleBottomMargin = 32,
	}

	public enum UIControlContentHorizontalAlignment : long
	{
		Center,
		Left,
		Right,
		Fill,
	}

	[Flags]
	public enum UIRectEdge : ulong
	{
		None = 0,
		Top = 1,
		Left = 2,
		Bottom = 4,
		Right = 8,
		All = 15,
	}

	public class UIEvent : NSObject
	{
	}

	public class UITouch : NSObject
	{
		readonly CGPoint location;

		internal UITouch (UIView view, CGPoint location)
		{
			View = view;
			this.location = location;
		}

		public UIView View { get; }

		/// <summary>
		/// A null view gives the point in the touch's own view here; UIKit gives it in window
		/// coordinates.
		/// </summary>
		public CGPoint LocationInView (UIView view) => view == View || view == null ? location : View.ConvertPointToView (location, view);
	}

	public abstract class UIGestureRecognizer : NSObject
	{
		public UIView View { get; internal set; }

		public bool CancelsTouchesInView { get; set; } = true;
	}

	public partial class UITapGestureRecognizer : UIGestureRecognizer
	{
		internal readonly Action Handler;

		public UITapGestureRecognizer (Action action)
		{
			Handler = action;
		}

		public nuint NumberOfTapsRequired { get; set; } = 1;
	}
}

namespace Foundation
{
	public class NSSet : NSObject
	{
		readonly NSObject[] items;

		public NSSet (params NSObject[] items)
		{
			// Items are kept as passed, duplicates included; a real NSSet holds each object once,
			// so Count can differ.
			this.items = items;
		}

		public nuint Count => (nuint)items.Length;

		public NSObject AnyObject => items.FirstOrDefault ();

		public T[] ToArray<T> () where T : NSObject => items.OfType<T> ().ToArray ();
	}
}

namespace UIKit
{
	public enum UIViewContentMode : long
	{
		ScaleToFill,
		ScaleAspectFit,
		ScaleAspectFill,
		Center,
		Left = 7,
	}

	public class UIViewPrintFormatter : Foundation.NSObject
	{
	}

	public enum NSLayoutAttribute : long
	{
		NoAttribute, Left, Right, Top, Bottom, Leading, Trailing, Width, Height, CenterX, CenterY,
	}

	public class UILayoutGuide : Foundation.NSObject
	{
		public NSLayoutYAxisAnchor TopAnchor { get; internal set; }

		public NSLayoutYAxisAnchor BottomAnchor { get; internal set; }

		public CGRect LayoutFrame { get; internal set; }
	}

	/// <summary>
	/// An edge of a view's safe area, here the view's own edge.
	/// </summary>
	public class NSLayoutYAxisAnchor : Foundation.NSObject
	{
		internal NSLayoutYAxisAnchor (UIView owner)
		{
			Owner = owner;
		}

		public UIView Owner { get; }
	}
}
