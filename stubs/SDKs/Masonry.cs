// Stand-in for the Masonry layout SDK: the constraints a view is made with set its frame in its superview at once.
using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;

namespace Masonry
{
	public enum MASEdge
	{
		Left,
		Right,
		Top,
		Bottom,
		Width,
		Height,
	}

	public static class MasonryViewExtensions
	{
		public static void MakeConstraints (this UIView view, Action<MASConstraintMaker> make)
		{
			var maker = new MASConstraintMaker ();
			make (maker);
			maker.Install (view);
		}
	}

	public class MASConstraintMaker
	{
		readonly List<MASConstraint> constraints = new List<MASConstraint> ();

		MASConstraint Add (MASEdge edge)
		{
			var constraint = new MASConstraint (edge);
			constraints.Add (constraint);
			return constraint;
		}

		public MASConstraint Left => Add (MASEdge.Left);
		public MASConstraint Right => Add (MASEdge.Right);
		public MASConstraint Top => Add (MASEdge.Top);
		public MASConstraint Bottom => Add (MASEdge.Bottom);
		public MASConstraint Width => Add (MASEdge.Width);
		public MASConstraint Height => Add (MASEdge.Height);

		/// <summary>
		/// The frame is computed once from the other views' frames as they are at that moment.
		/// Unlike Masonry's Auto Layout constraints, it does not follow later changes to those
		/// views or to the superview.
		/// </summary>
		internal void Install (UIView view)
		{
			var values = new Dictionary<MASEdge, nfloat> ();
			foreach (var c in constraints)
				foreach (var edge in c.Edges)
					values[edge] = c.Resolve (view, edge);
			var f = view.Frame;
			nfloat width = values.TryGetValue (MASEdge.Width, out var w) ? w : f.Width, height = values.TryGetValue (MASEdge.Height, out var h) ? h : f.Height;
			nfloat x = f.X, y = f.Y;
			if (values.TryGetValue (MASEdge.Left, out var left)) {
				x = left;
				if (values.TryGetValue (MASEdge.Right, out var r))
					width = r - left;
			} else if (values.TryGetValue (MASEdge.Right, out var right))
				x = right - width;
			if (values.TryGetValue (MASEdge.Top, out var top)) {
				y = top;
				if (values.TryGetValue (MASEdge.Bottom, out var b))
					height = b - top;
			} else if (values.TryGetValue (MASEdge.Bottom, out var bottom))
				y = bottom - height;
			view.Frame = new CGRect (x, y, width, height);
		}
	}

	public class MASConstraint
	{
		object target;
		nfloat offset;

		internal MASConstraint (MASEdge edge)
		{
			Edges.Add (edge);
		}

		internal List<MASEdge> Edges { get; } = new List<MASEdge> ();

		MASConstraint With (MASEdge edge)
		{
			Edges.Add (edge);
			return this;
		}

		public MASConstraint And () => this;
		public MASConstraint Right () => With (MASEdge.Right);
		public MASConstraint Height () => With (MASEdge.Height);

		/// <summary>A number, or the same edge of a view or of the view of a layout anchor.</summary>
		public MASConstraint EqualTo (object target)
		{
			this.target = target;
			return this;
		}

		public MASConstraint Offset (nfloat offset)
		{
			this.offset = offset;
			return this;
		}

		internal nfloat Resolve (UIView view, MASEdge edge)
		{
			if (target is NSLayoutYAxisAnchor anchor)
				return Edge (view, anchor.Owner, edge) + offset;
			if (target is UIView other)
				return Edge (view, other, edge) + offset;
			// A number is taken as the edge's coordinate itself. Masonry instead offsets a Right
			// or Bottom number from the superview's same edge, so only Left, Top, Width and Height
			// numbers agree with it.
			return (nfloat)Convert.ToDouble (target) + offset;
		}

		// The edge of other in the coordinates of view's superview.
		static nfloat Edge (UIView view, UIView other, MASEdge edge)
		{
			var f = other == view.Superview ? other.Bounds : other.Frame;
			switch (edge) {
			case MASEdge.Left: return f.X;
			case MASEdge.Right: return f.X + f.Width;
			case MASEdge.Top: return f.Y;
			case MASEdge.Bottom: return f.Y + f.Height;
			case MASEdge.Width: return f.Width;
			default: return f.Height;
			}
		}
	}
}
