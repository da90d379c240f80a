// Stand-in for Xamarin.iOS's CoreGraphics namespace: points, sizes and rectangles.
using System;

namespace CoreGraphics
{
	public struct CGPoint
	{
		public nfloat X;
		public nfloat Y;

		public CGPoint (nfloat x, nfloat y)
		{
			X = x;
			Y = y;
		}

		public static readonly CGPoint Empty;

		public override string ToString () => "(" + X + "," + Y + ")";
	}

	public struct CGSize
	{
		public nfloat Width;
		public nfloat Height;

		public CGSize (nfloat width, nfloat height)
		{
			Width = width;
			Height = height;
		}

		public static readonly CGSize Empty;
	}

	public struct CGRect
	{
		public nfloat X;
		public nfloat Y;
		public nfloat Width;
		public nfloat Height;

		public CGRect (nfloat x, nfloat y, nfloat width, nfloat height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public CGRect (CGPoint location, CGSize size) : this (location.X, location.Y, size.Width, size.Height)
		{
		}

		public static readonly CGRect Empty;

		public static implicit operator CGRect (System.Drawing.RectangleF rect) => new CGRect (rect.X, rect.Y, rect.Width, rect.Height);

		public static CGRect FromLTRB (nfloat left, nfloat top, nfloat right, nfloat bottom) => new CGRect (left, top, right - left, bottom - top);

		public CGPoint Location {
			get { return new CGPoint (X, Y); }
			set { X = value.X; Y = value.Y; }
		}

		public CGSize Size {
			get { return new CGSize (Width, Height); }
			set { Width = value.Width; Height = value.Height; }
		}

		public nfloat Left => X;
		public nfloat Top => Y;
		public nfloat Right => X + Width;
		public nfloat Bottom => Y + Height;

		public nfloat GetMinX () => X;
		public nfloat GetMinY () => Y;
		public nfloat GetMidX () => X + Width / 2;
		public nfloat GetMidY () => Y + Height / 2;
		public nfloat GetMaxX () => X + Width;
		public nfloat GetMaxY () => Y + Height;

		public bool Contains (CGPoint p) => p.X >= X && p.X < X + Width && p.Y >= Y && p.Y < Y + Height;

		public bool IsEmpty => Width <= 0 || Height <= 0;

		/// <summary>
		/// A dx or dy over half the width or height gives a negative size here; CoreGraphics
		/// returns a null rectangle instead.
		/// </summary>
		public CGRect Inset (nfloat dx, nfloat dy) => new CGRect (X + dx, Y + dy, Width - 2 * dx, Height - 2 * dy);
	}
}

namespace CoreGraphics
{
	public class CGColor
	{
	}

	/// <summary>
	/// A drawing context; nothing is drawn here, the driver shows views instead.
	/// </summary>
	public class CGPath
	{
		/// <summary>
		/// Ignores the points; a CoreGraphics path would keep them as connected line segments.
		/// </summary>
		public void AddLines (CGPoint[] points)
		{
		}
	}

	public enum CGPathDrawingMode
	{
		Fill,
		EOFill,
		Stroke,
		FillStroke,
	}

	/// <summary>
	/// Every method below has an empty body and keeps no state; unlike CoreGraphics, nothing is
	/// painted or clipped, and no state is saved or restored.
	/// </summary>
	public class CGContext : IDisposable
	{
		public void Dispose ()
		{
		}

		public void SetStrokeColor (CGColor color)
		{
		}

		public void AddRect (CGRect rect)
		{
		}

		public void AddPath (CGPath path)
		{
		}

		public void AddEllipseInRect (CGRect rect)
		{
		}

		public void StrokePath ()
		{
		}

		public void SetFillColor (CGColor color)
		{
		}

		public void AddArc (nfloat x, nfloat y, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise)
		{
		}

		public void DrawPath (CGPathDrawingMode mode)
		{
		}

		public void SetGrayStrokeColor (nfloat gray, nfloat alpha)
		{
		}

		public void SetLineWidth (nfloat width)
		{
		}

		public void StrokeRect (CGRect rect)
		{
		}

		public void SetLineCap (CGLineCap cap)
		{
		}

		public void BeginPath ()
		{
		}

		public void MoveTo (nfloat x, nfloat y)
		{
		}

		public void AddLineToPoint (nfloat x, nfloat y)
		{
		}

		public void ClosePath ()
		{
		}

		public void FillPath ()
		{
		}

		public void Clip ()
		{
		}

		public void EOClip ()
		{
		}

		public void SaveState ()
		{
		}

		public void RestoreState ()
		{
		}

	}

	public enum CGLineCap
	{
		Butt,
		Round,
		Square,
	}

	public class CGImage
	{
		public CGImage (nint width, nint height)
		{
			Width = width;
			Height = height;
		}

		public nint Width { get; }

		public nint Height { get; }
	}

	public struct CGAffineTransform
	{
		public nfloat xx, yy;

		public static CGAffineTransform MakeScale (nfloat sx, nfloat sy) => new CGAffineTransform { xx = sx, yy = sy };

		public nfloat xy, yx, x0, y0;

		public static CGAffineTransform MakeRotation (nfloat angle) => new CGAffineTransform { xx = Math.Cos (angle), yx = Math.Sin (angle), xy = -Math.Sin (angle), yy = Math.Cos (angle) };

		public static CGAffineTransform MakeTranslation (nfloat tx, nfloat ty) => new CGAffineTransform { xx = 1, yy = 1, x0 = tx, y0 = ty };

		public void Scale (nfloat sx, nfloat sy)
		{
			xx *= sx;
			yx *= sx;
			xy *= sy;
			yy *= sy;
		}

		public void Translate (nfloat tx, nfloat ty)
		{
			x0 += xx * tx + xy * ty;
			y0 += yx * tx + yy * ty;
		}
	}
}
