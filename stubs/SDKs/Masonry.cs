// Stand-in for the Masonry auto layout binding: the constraints a view is given set its frame in its superview at once.
using System;
using System.Collections.Generic;
using UIKit;

namespace Masonry
{
	public static class MasonryViewExtensions
	{
		public static void MakeConstraints (this UIView view, Action<MASConstraintMaker> block)
		{
			var maker = new MASConstraintMaker ();
			block (maker);
			var f = view.Frame;
			var parent = view.Superview?.Bounds ?? f;
			bool width = false, height = false;
			foreach (var c in maker.Constraints)
				foreach (var a in c.Attributes) {
					var number = c.Target is UIView || c.Target is NSLayoutYAxisAnchor ? 0 : Convert.ToDouble (c.Target);
					switch (a) {
					case "top": f.Y = number; break;
					case "left": f.X = number; break;
					case "right" when width: f.X = (c.Target is UIView ? parent.Width : number) + c.Constant - f.Width; break;
					case "right": f.Width = (c.Target is UIView ? parent.Width : number) - f.X; break;
					case "bottom" when height: f.Y = (c.Target is UIView ? parent.Height : number) + c.Constant - f.Height; break;
					case "bottom": f.Height = (c.Target is UIView ? parent.Height : number) - f.Y; break;
					case "height": f.Height = number; height = true; break;
					case "width": f.Width = number; width = true; break;
					}
				}
			view.Frame = f;
		}
	}

	public class MASConstraintMaker
	{
		internal readonly List<MASConstraint> Constraints = new List<MASConstraint> ();

		MASConstraint Make (string attribute)
		{
			var c = new MASConstraint (attribute);
			Constraints.Add (c);
			return c;
		}

		public MASConstraint Top => Make ("top");

		public MASConstraint Left => Make ("left");

		public MASConstraint Bottom => Make ("bottom");

		public MASConstraint Height => Make ("height");

		public MASConstraint Width => Make ("width");

		public MASConstraint Right => Make ("right");
	}

	/// <summary>
	/// Edges of the view, equal to a number or to the same edges of its superview (a view or one of its anchors).
	/// </summary>
	public class MASConstraint
	{
		internal readonly List<string> Attributes = new List<string> ();
		internal object Target;
		internal nfloat Constant;

		internal MASConstraint (string attribute)
		{
			Attributes.Add (attribute);
		}

		public MASConstraint And () => this;

		public MASConstraint Right ()
		{
			Attributes.Add ("right");
			return this;
		}

		public MASConstraint Height ()
		{
			Attributes.Add ("height");
			return this;
		}

		public MASConstraint Offset (nfloat offset)
		{
			Constant = offset;
			return this;
		}

		public MASConstraint EqualTo (object target)
		{
			Target = target;
			return this;
		}
	}
}
