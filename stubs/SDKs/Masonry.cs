// Stand-in for the Masonry layout SDK binding: constraints made with MakeConstraints set the view's frame in its superview once.
using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;

namespace Masonry
{
	public class MASConstraint
	{
		internal readonly List<string> Attributes = new List<string> ();
		internal object Target;
		internal nfloat Constant;

		public MASConstraint Width => Add ("width");

		public MASConstraint Height () => Add ("height");

		MASConstraint Add (string attribute)
		{
			Attributes.Add (attribute);
			return this;
		}

		public MASConstraint EqualTo (object target)
		{
			Target = target;
			return this;
		}

		public MASConstraint Offset (nfloat offset)
		{
			Constant = offset;
			return this;
		}
	}

	public class MASConstraintMaker
	{
		internal readonly List<MASConstraint> Constraints = new List<MASConstraint> ();

		MASConstraint New (string attribute)
		{
			var c = new MASConstraint ();
			c.Attributes.Add (attribute);
			Constraints.Add (c);
			return c;
		}

		public MASConstraint Width => New ("width");

		public MASConstraint Height => New ("height");

		public MASConstraint Bottom => New ("bottom");

		public MASConstraint Right => New ("right");
	}

	public static class UIViewMasonryExtensions
	{
		/// <summary>
		/// Sizes equal to a number, and bottom and right edges equal to the superview's (plus the offset).
		/// </summary>
		public static void MakeConstraints (this UIView view, Action<MASConstraintMaker> block)
		{
			var maker = new MASConstraintMaker ();
			block (maker);
			var frame = view.Frame;
			foreach (var c in maker.Constraints) {
				var value = c.Target is UIView ? 0 : Convert.ToDouble (c.Target);
				foreach (var a in c.Attributes) {
					if (a == "width")
						frame.Width = (nfloat)value;
					else if (a == "height")
						frame.Height = (nfloat)value;
				}
			}
			foreach (var c in maker.Constraints) {
				if (c.Target is UIView other && c.Attributes.Contains ("bottom"))
					frame.Y = other.Frame.Height + c.Constant - frame.Height;
				if (c.Target is UIView right && c.Attributes.Contains ("right"))
					frame.X = right.Frame.Width + c.Constant - frame.Width;
			}
			view.Frame = frame;
		}
	}
}
