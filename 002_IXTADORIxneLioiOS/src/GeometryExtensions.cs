/*
 * Helpers that clamp a float and that move or resize a CGRect.
 */
using CoreGraphics;

namespace IXTADOR.IxneLio.iOS
{
	public static class GeometryExtensions
	{
		/// <summary>
		/// Clamps into [min, max]: with 0 and 3, 5 gives 3 and -1 gives 0. If min exceeds max, the
		/// result is max.
		/// </summary>
		public static float ConstrainedTo (this float value, float min, float max) => System.Math.Min (max, System.Math.Max (min, value));

		/// <summary>
		/// A rectangle of the size at this one's origin.
		/// </summary>
		public static CGRect Rect (this CGRect rect, CGSize size) => new CGRect (rect.X, rect.Y, size.Width, size.Height);

		/// <summary>
		/// Keeps the size and moves the centre: a 20x10 rect within (0,0,100,50) becomes
		/// (40,20,20,10).
		/// </summary>
		public static CGRect CenterWithin (this CGRect rect, CGRect outer) => new CGRect (outer.GetMidX () - rect.Width / 2, outer.GetMidY () - rect.Height / 2, rect.Width, rect.Height);

		public static CGPoint Center (this CGRect rect) => new CGPoint (rect.GetMidX (), rect.GetMidY ());
	}
}
