// Stand-in for UIKit's labels, buttons, text fields, switches, images, colours and fonts: they keep the state the app gives them.
using System;
using System.Collections.Generic;
using System.IO;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIButton : UIControl
	{
		readonly Dictionary<UIControlState, string> titles = new Dictionary<UIControlState, string> ();
		readonly Dictionary<UIControlState, UIImage> images = new Dictionary<UIControlState, UIImage> ();
		readonly Dictionary<UIControlState, UIImage> backgrounds = new Dictionary<UIControlState, UIImage> ();

		public UIButton ()
		{
		}

		public UIButton (IntPtr handle) : base (handle)
		{
		}

		public UIButton (CGRect frame) : base (frame)
		{
		}

		/// <summary>
		/// In this stub the type is dropped, so a system button and a custom button behave alike.
		/// </summary>
		public UIButton (UIButtonType type)
		{
		}

		public static UIButton FromType (UIButtonType type) => new UIButton (type);

		public UILabel TitleLabel { get; } = new UILabel ();

		public UIEdgeInsets TitleEdgeInsets { get; set; }

		public void SetTitle (string title, UIControlState forState)
		{
			titles[forState] = title;
			if (forState == UIControlState.Normal)
				TitleLabel.Text = title;
		}

		public string Title (UIControlState state) => titles.TryGetValue (state, out var t) ? t : null;

		public UIFont Font { get; set; }

		public string CurrentTitle => Title (UIControlState.Normal);

		public void SetAttributedTitle (NSAttributedString title, UIControlState forState) => SetTitle (title?.Value, forState);

		/// <summary>
		/// In this stub the colour is ignored and not kept per state, unlike UIKit, which stores it
		/// and returns it for that state.
		/// </summary>
		public void SetTitleColor (UIColor color, UIControlState forState)
		{
		}

		public void SetImage (UIImage image, UIControlState forState) => images[forState] = image;

		public void SetBackgroundImage (UIImage image, UIControlState forState) => backgrounds[forState] = image;

		public UIImage CurrentImage => images.TryGetValue (Selected ? UIControlState.Normal | UIControlState.Selected : UIControlState.Normal, out var i) || images.TryGetValue (UIControlState.Normal, out i) ? i : null;

		public UIImage CurrentBackgroundImage => backgrounds.TryGetValue (UIControlState.Normal, out var i) ? i : null;

		/// <summary>Shows the current image.</summary>
		public UIImageView ImageView => new UIImageView { Image = CurrentImage };
	}

	public enum UIButtonType : long
	{
		Custom,
		System,
	}

	public class UILabel : UIView
	{
		public UILabel ()
		{
		}

		public UILabel (IntPtr handle) : base (handle)
		{
		}

		public UILabel (CGRect frame) : base (frame)
		{
		}

		public virtual string Text { get; set; }

		public virtual UIColor TextColor { get; set; }

		public virtual UIFont Font { get; set; }

		public virtual UITextAlignment TextAlignment { get; set; }

		public virtual nint Lines { get; set; } = 1;

		public virtual bool AdjustsFontSizeToFitWidth { get; set; }

		public virtual nfloat MinimumFontSize { get; set; }

		public virtual UILineBreakMode LineBreakMode { get; set; }

		public virtual void DrawText (CGRect rect)
		{
		}

		public override void SizeToFit ()
		{
			// Only one line is measured here: the height is the font's LineHeight, or 17 without a
			// font, and Lines and wrapping are ignored, unlike UIKit.
			Frame = new CGRect (Frame.X, Frame.Y, Text != null && Font != null ? Text.StringSize (Font).Width : Frame.Width, Font?.LineHeight ?? 17);
		}
	}

	public enum UILineBreakMode : long
	{
		WordWrap,
		CharacterWrap,
		Clip,
		HeadTruncation,
		TailTruncation,
		MiddleTruncation,
	}

	public enum UITextAlignment : long
	{
		Left,
		Center,
		Right,
	}

	public delegate bool UITextFieldCondition (UITextField textField);

	public class UITextField : UIControl
	{
		public UITextField ()
		{
		}

		public UITextField (IntPtr handle) : base (handle)
		{
		}

		public UITextField (CGRect frame) : base (frame)
		{
		}

		public virtual string Text { get; set; } = "";

		public virtual string Placeholder { get; set; }

		public virtual bool SecureTextEntry { get; set; }

		public virtual UIColor TextColor { get; set; }

		public virtual UIFont Font { get; set; }

		public UIKeyboardType KeyboardType { get; set; }

		public UIReturnKeyType ReturnKeyType { get; set; }

		public UITextBorderStyle BorderStyle { get; set; }

		public UIImage Background { get; set; }
	}

	public enum UIKeyboardType : long
	{
		Default,
		ASCIICapable,
	}

	public enum UIReturnKeyType : long
	{
		Default,
		Go,
		Search = 6,
	}

	public enum UITextBorderStyle : long
	{
		None,
		Line,
		Bezel,
		RoundedRect,
	}

	public partial class UIBezierPath : NSObject
	{
		public static UIBezierPath FromRect (CGRect rect) => new UIBezierPath ();

		public static UIBezierPath FromRoundedRect (CGRect rect, nfloat cornerRadius) => new UIBezierPath ();

		public void AppendPath (UIBezierPath path)
		{
		}

		public bool UsesEvenOddFillRule { get; set; }

		public CGPath CGPath { get; } = new CGPath ();
	}

	public class UISwitch : UIControl
	{
		public UISwitch ()
		{
		}

		public UISwitch (IntPtr handle) : base (handle)
		{
		}

		public virtual bool On { get; set; }

		public void SetState (bool newState, bool animated) => On = newState;
	}

	public class UIImageView : UIView
	{
		public UIImageView ()
		{
		}

		public UIImageView (IntPtr handle) : base (handle)
		{
		}

		public UIImageView (CGRect frame) : base (frame)
		{
		}

		public UIImageView (UIImage image)
		{
			Image = image;
		}

		public virtual UIImage Image { get; set; }

		public UIImage[] AnimationImages { get; set; }

		public double AnimationDuration { get; set; }

		public nint AnimationRepeatCount { get; set; }

		public bool IsAnimating { get; private set; }

		public void StartAnimating () => IsAnimating = true;

		public void StopAnimating () => IsAnimating = false;
	}

	/// <summary>
	/// Every image is a blank placeholder that remembers the name it was asked for.
	/// </summary>
	public partial class UIImage : NSObject
	{
		public UIImage ()
		{
		}

		public UIImage (string name)
		{
			Name = name;
		}

		/// <summary>
		/// In this stub the result is the UTF-8 bytes of Name rather than encoded pixels, and it
		/// throws for an image made without a name.
		/// </summary>
		public NSData AsPNG () => NSData.FromArray (System.Text.Encoding.UTF8.GetBytes (Name));

		public UIImage CreateResizableImage (UIEdgeInsets capInsets) => this;

		internal string Name { get; }

		public CGSize Size { get; private set; } = new CGSize (1, 1);

		public CGImage CGImage => new CGImage ((nint)Size.Width, (nint)Size.Height);

		/// <summary>
		/// In this stub no file is read, so any non-null path gives an image, unlike UIKit, which
		/// returns null when the file is missing.
		/// </summary>
		public static UIImage FromFile (string filename) => filename == null ? null : new UIImage (Path.GetFileName (filename));

		/// <summary>
		/// In this stub any non-null name gives an image, unlike UIKit, which returns null when the
		/// bundle has no such image.
		/// </summary>
		public static UIImage FromBundle (string name) => name == null ? null : new UIImage (name);

		/// <summary>
		/// In this stub any non-empty data gives an image, unlike UIKit, which returns null for
		/// data it cannot decode.
		/// </summary>
		public static UIImage FromData (NSData data) => data == null || data.Length == 0 ? null : new UIImage (data);

		public static UIImage LoadFromData (NSData data) => FromData (data);

		public void Draw (CGRect rect)
		{
		}

		public override string ToString () => Name;
	}

	public class UIColor : NSObject
	{
		public UIColor (nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			Red = red;
			Green = green;
			BlueValue = blue;
			Alpha = alpha;
		}

		internal nfloat Red, Green, BlueValue, Alpha;

		public static UIColor FromRGB (nfloat red, nfloat green, nfloat blue) => new UIColor (red, green, blue, 1);

		public static UIColor FromRGB (int red, int green, int blue) => new UIColor (red / 255.0, green / 255.0, blue / 255.0, 1);

		public static UIColor FromRGBA (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new UIColor (red, green, blue, alpha);

		public static UIColor FromRGBA (int red, int green, int blue, int alpha) => new UIColor (red / 255.0, green / 255.0, blue / 255.0, alpha / 255.0);

		public static UIColor FromWhiteAlpha (nfloat white, nfloat alpha) => new UIColor (white, white, white, alpha);

		public static UIColor FromPatternImage (UIImage image) => new UIColor (1, 1, 1, 1);

		public CGColor CGColor => new CGColor ();

		public UIColor ColorWithAlpha (nfloat alpha) => new UIColor (Red, Green, BlueValue, alpha);

		public static UIColor White => new UIColor (1, 1, 1, 1);

		public static UIColor DarkGray => new UIColor (1f / 3, 1f / 3, 1f / 3, 1);
		public static UIColor Black => new UIColor (0, 0, 0, 1);
		public static UIColor Gray => new UIColor (0.5, 0.5, 0.5, 1);
		public static UIColor Blue => new UIColor (0, 0, 1, 1);
		public static UIColor LightGray => new UIColor (2 / 3.0, 2 / 3.0, 2 / 3.0, 1);
		public static UIColor Clear => new UIColor (0, 0, 0, 0);
	}

	public class UIFont : NSObject
	{
		UIFont (string name, nfloat size)
		{
			Name = name;
			PointSize = size;
		}

		public string Name { get; }

		public nfloat PointSize { get; }

		public static UIFont FromName (string name, nfloat size) => new UIFont (name, size);

		public static UIFont SystemFontOfSize (nfloat size) => new UIFont ("System", size);

		public static UIFont BoldSystemFontOfSize (nfloat size) => new UIFont ("System-Bold", size);


		public UIFont WithSize (nfloat size) => new UIFont (Name, size);

		public nfloat LineHeight => PointSize * 1.2;

		public static UIFont SystemFontOfSize (nfloat size, UIFontWeight weight) => new UIFont (weight == UIFontWeight.Regular ? "System" : "System-" + weight, size);
	}

	public enum UIFontWeight
	{
		Regular,
		Medium,
		Bold,
	}

	public class UIActivityIndicatorView : UIView
	{
		public UIActivityIndicatorView ()
		{
		}

		public UIActivityIndicatorView (UIActivityIndicatorViewStyle style)
		{
			ActivityIndicatorViewStyle = style;
		}

		public UIActivityIndicatorView (CGRect frame) : base (frame)
		{
		}

		public UIActivityIndicatorViewStyle ActivityIndicatorViewStyle { get; set; }

		public bool IsAnimating { get; private set; }

		public bool HidesWhenStopped { get; set; } = true;

		public UIColor Color { get; set; }

		public void StartAnimating () => IsAnimating = true;

		public void StopAnimating () => IsAnimating = false;
	}

	public enum UIActivityIndicatorViewStyle : long
	{
		WhiteLarge,
		White,
		Gray,
	}

	public class UIScrollView : UIView
	{
		public UIScrollView ()
		{
		}

		public UIScrollView (IntPtr handle) : base (handle)
		{
		}

		public UIScrollView (CGRect frame) : base (frame)
		{
		}

		public CGSize ContentSize { get; set; }

		public CGPoint ContentOffset { get; set; }

		public UIEdgeInsets ContentInset { get; set; }

		nfloat pullStart;

		public UIRefreshControl RefreshControl { get; set; }

		public override void TouchesBegan (NSSet touches, UIEvent evt)
		{
			base.TouchesBegan (touches, evt);
			pullStart = ((UITouch)touches.AnyObject).LocationInView (this).Y;
		}

		/// <summary>
		/// Pulled down 60 points or more at the top: the refresh control reports it.
		/// </summary>
		public override void TouchesEnded (NSSet touches, UIEvent evt)
		{
			base.TouchesEnded (touches, evt);
			if (RefreshControl != null && ContentOffset.Y <= 0 && ((UITouch)touches.AnyObject).LocationInView (this).Y - pullStart >= 60) {
				RefreshControl.SendActionForControlEvents (UIControlEvent.ValueChanged);
			}
		}

		public UIScrollViewContentInsetAdjustmentBehavior ContentInsetAdjustmentBehavior { get; set; }

		public void ScrollRectToVisible (CGRect rect, bool animated)
		{
			// In this stub the view always scrolls the rect's top to the top and keeps X at 0,
			// unlike UIKit, which scrolls only as far as needed to show the rect.
			ContentOffset = new CGPoint (0, Math.Max (0, rect.Y));
		}

		public bool AlwaysBounceVertical { get; set; }

		public bool Bounces { get; set; } = true;

		public event EventHandler DraggingStarted;
		public event EventHandler DecelerationStarted;
		public event EventHandler DecelerationEnded;
		public event EventHandler ScrollAnimationEnded;

		/// <summary>
		/// An animated change of the offset ends with ScrollAnimationEnded; setting the offset it already has does nothing.
		/// </summary>
		public void SetContentOffset (CGPoint contentOffset, bool animated)
		{
			if (contentOffset.X == ContentOffset.X && contentOffset.Y == ContentOffset.Y)
				return;
			ContentOffset = contentOffset;
			if (animated)
				IOSHost.MainLoop.Post (() => ScrollAnimationEnded?.Invoke (this, EventArgs.Empty));
		}
	}

	public enum UIScrollViewContentInsetAdjustmentBehavior : long
	{
		Automatic,
		ScrollableAxes,
		Never,
		Always,
	}

	public class UICollectionView : UIScrollView
	{
		public void ReloadData ()
		{
		}
	}

	public class UICollectionViewController : UIViewController
	{
		public UICollectionView CollectionView { get; } = new UICollectionView ();
	}

	public partial class NSLayoutConstraint : NSObject
	{
		public NSLayoutConstraint ()
		{
		}

		public NSLayoutConstraint (IntPtr handle) : base (handle)
		{
		}

		public nfloat Constant { get; set; }

		public bool Active { get; set; } = true;
	}
}

namespace UIKit
{
	public class UIRefreshControl : UIControl
	{
		public Foundation.NSAttributedString AttributedTitle { get; set; }
	}
}
