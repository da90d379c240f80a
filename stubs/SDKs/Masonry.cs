// Stand-in for the Masonry auto layout binding: the constraints a view is given set its frame in its superview at once.
using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;

namespace Masonry
{
	public static class MasonryViewExtensions
	{
		public static void MakeConstraints (this UIView view, Action<MASConstraintMaker> block)
		{
			var maker = new MASConstraintMaker ();
			block (maker);
			maker.Apply (view);
		}
	}

	public class MASConstraintMaker
	{
		internal readonly List<MASConstraint> constraints = new List<MASConstraint> ();

		MASConstraint Make (string attribute)
		{
			var c = new MASConstraint (this, attribute);
			constraints.Add (c);
			return c;
		}

		public MASConstraint Top => Make ("top");

		public MASConstraint Left => Make ("left");

		public MASConstraint Bottom => Make ("bottom");

		public MASConstraint Height => Make ("height");

		internal void Apply (UIView view)
		{
			var f = view.Frame;
			foreach (var c in constraints)
				foreach (var a in c.Attributes) {
					var target = c.Target is UIView v ? v.Frame : c.Target is NSLayoutYAxisAnchor anchor ? anchor.Owner.Frame : CGRect.Empty;
					var number = c.Target is UIView || c.Target is NSLayoutYAxisAnchor ? 0 : Convert.ToDouble (c.Target);
					switch (a) {
					case "top": f.Y = c.Target is UIView ? target.Y : number; break;
					case "left": f.X = c.Target is UIView ? 0 : number; break;
					case "right": f.Width = c.Target is UIView ? target.Width - f.X : number - f.X; break;
					case "bottom": f.Height = (c.Target is UIView ? target.Height : number) - f.Y; break;
					case "height": f.Height = number; break;
					}
				}
			view.Frame = f;
		}
	}

	public class MASConstraint
	{
		readonly MASConstraintMaker maker;
		internal readonly List<string> Attributes = new List<string> ();
		internal object Target;

		internal MASConstraint (MASConstraintMaker maker, string attribute)
		{
			this.maker = maker;
			Attributes.Add (attribute);
		}

		public MASConstraint And () => this;

		public MASConstraint Right ()
		{
			Attributes.Add ("right");
			return this;
		}

		public MASConstraint EqualTo (object target)
		{
			Target = target;
			return this;
		}
	}
}
