// Stand-in for what UIKit, Foundation, CoreGraphics and CoreAnimation give the training screens: sliders, animation blocks (done at once, the stop selector run on the main loop), layout anchors (constraints kept, no layout), selector timers, shape layers and paths, row geometry and taps on a table.
using System;
using System.Linq;
using System.Reflection;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace ObjCRuntime
{
	public partial class Selector
	{
		/// <summary>
		/// Calls the target's method exported under this selector.
		/// </summary>
		internal void Perform (object target) => Send (target, null);
	}
}

namespace Foundation
{
	public class NSDate : NSObject
	{
		public static NSDate Now => new NSDate { SecondsSinceReferenceDate = (DateTime.UtcNow - new DateTime (2001, 1, 1)).TotalSeconds };

		public static NSDate FromTimeIntervalSinceNow (double seconds) => new NSDate { SecondsSinceReferenceDate = Now.SecondsSinceReferenceDate + seconds };

		public double SecondsSinceReferenceDate { get; private set; }
	}

	public partial class NSTimer
	{
		/// <summary>
		/// In this stub userInfo is ignored and not stored on the timer, unlike UIKit, where the
		/// timer keeps it.
		/// </summary>
		public static NSTimer CreateScheduledTimer (double seconds, NSObject target, Selector selector, NSObject userInfo, bool repeats) => CreateScheduledTimer (seconds, repeats, t => selector.Perform (target));
	}
}

namespace CoreGraphics
{
	public static class CGRectIntegral
	{
		public static CGRect Integral (this CGRect rect)
		{
			var x = Math.Floor (rect.X);
			var y = Math.Floor (rect.Y);
			return new CGRect (x, y, Math.Ceiling (rect.X + rect.Width) - x, Math.Ceiling (rect.Y + rect.Height) - y);
		}
	}

}

namespace CoreAnimation
{
	public partial class CALayer
	{
		public static readonly string GravityResizeAspectFill = "resizeAspectFill";

		public CALayer Mask { get; set; }

		public CALayer SuperLayer { get; private set; }

		public CGRect Frame { get; set; }

		public CGRect Bounds => new CGRect (0, 0, Frame.Width, Frame.Height);

		public CGColor BackgroundColor { get; set; }

		public object Contents { get; set; }

		public string ContentsGravity { get; set; }

		/// <summary>
		/// In this stub the child only records its parent: no sublayer list is kept, and nothing is
		/// drawn.
		/// </summary>
		public void AddSublayer (CALayer layer) => layer.SuperLayer = this;

		public void RemoveFromSuperLayer () => SuperLayer = null;
	}

	public class CAShapeLayer : CALayer
	{
		public CGColor FillColor { get; set; }

		public CGColor StrokeColor { get; set; }

		public nfloat LineWidth { get; set; }

		public nfloat StrokeEnd { get; set; } = 1;

		public CGPath Path { get; set; }
	}
}

namespace UIKit
{
	public partial class UIBezierPath
	{
		public void AddArc (CGPoint center, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockWise)
		{
		}
	}

	public class UISlider : UIControl
	{
		public float Value { get; set; }

		public UIColor MinimumTrackTintColor { get; set; }

		public UIColor MaximumTrackTintColor { get; set; }

		public void SetThumbImage (UIImage image, UIControlState forState)
		{
		}

		public void SetMinTrackImage (UIImage image, UIControlState forState)
		{
		}
	}

	public partial class UIControl
	{
		public event EventHandler TouchUpOutside;
	}

	public partial class UIView
	{
		static Selector animationStop;
		static NSObject animationDelegate;

		public NSLayoutAnchor LeftAnchor { get; } = new NSLayoutAnchor ();

		public NSLayoutAnchor RightAnchor { get; } = new NSLayoutAnchor ();

		public NSLayoutAnchor CenterYAnchor { get; } = new NSLayoutAnchor ();

		public static void BeginAnimations (string animationId)
		{
			animationStop = null;
			animationDelegate = null;
		}

		/// <summary>
		/// In this stub the duration is ignored; animated changes take effect at once, and only the
		/// stop selector is deferred, to the main loop, at commit.
		/// </summary>
		public static void SetAnimationDuration (double duration)
		{
		}

		public static void SetAnimationDidStopSelector (Selector selector) => animationStop = selector;

		public static void SetAnimationDelegate (NSObject del) => animationDelegate = del;

		public static void CommitAnimations ()
		{
			var stop = animationStop;
			var target = animationDelegate;
			if (stop != null && target != null)
				IOSHost.MainLoop.Post (() => stop.Perform (target));
		}
	}

	public partial class UITapGestureRecognizer
	{
		internal CGPoint Location;

		public UITapGestureRecognizer (Action<UITapGestureRecognizer> action)
		{
			Handler = () => action (this);
		}

		public CGPoint LocationInView (UIView view) => view == View || view == null ? Location : View.ConvertPointToView (Location, view);
	}

	public partial class UITableView
	{
		public UIColor SeparatorColor { get; set; }

		public UIEdgeInsets ContentInset { get; set; }

		public bool ScrollEnabled { get; set; } = true;

		public CGRect RectForRowAtIndexPath (NSIndexPath indexPath) => CellAt (indexPath)?.Frame ?? CGRect.Empty;

		public NSIndexPath IndexPathForRowAtPoint (CGPoint point)
		{
			Load ();
			return cells.FirstOrDefault (c => c.Frame.Contains (point))?.IndexPath;
		}

		/// <summary>
		/// A finger on the row: the table's tap recognizers see it first, and unless one of them cancels touches the row is selected.
		/// </summary>
		internal void Touch (NSIndexPath indexPath)
		{
			var taps = GestureRecognizers.OfType<UITapGestureRecognizer> ().ToList ();
			foreach (var tap in taps) {
				var rect = RectForRowAtIndexPath (indexPath);
				tap.Location = new CGPoint (rect.GetMidX (), rect.GetMidY ());
				tap.Handler ();
			}
			if (!taps.Any (t => t.CancelsTouchesInView))
				Choose (indexPath);
		}
	}

	public partial class UIButton
	{
		public UIImage GetImageForState (UIControlState state) => images.TryGetValue (state, out var image) ? image : null;
	}

	public partial class UIImage
	{
		/// <summary>
		/// A blank image of the size a PNG's header gives.
		/// </summary>
		public UIImage (NSData data) : this ("downloaded")
		{
			var bytes = data.ToArray ();
			// Only a PNG header gives a size here; other data stays 1×1, and no pixels are
			// decoded.
			if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
				Size = new CGSize ((bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19], (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23]);
		}

		public override string Description => Name;

		public UIImage Scale (CGSize size) => new UIImage (Name) { Size = size };

		public UIImage StretchableImage (nint leftCapWidth, nint topCapHeight) => this;
	}
}
