// Stand-in for Xamarin.iOS's CoreAnimation namespace: the layer behind each view keeps what the app sets.
using System;
using CoreGraphics;

namespace CoreAnimation
{
	public partial class CALayer
	{
		public nfloat CornerRadius { get; set; }

		public nfloat BorderWidth { get; set; }

		public CGColor BorderColor { get; set; }

		public bool MasksToBounds { get; set; }

		public nfloat ZPosition { get; set; }

		public CGPoint AnchorPoint { get; set; } = new CGPoint (0.5, 0.5);

		public void RenderInContext (CGContext ctx)
		{
		}

		public float Opacity { get; set; } = 1;

		/// <summary>
		/// Shadow values start null or zero here; Core Animation starts them at opaque black,
		/// offset (0, -3) and radius 3.
		/// </summary>
		public CGColor ShadowColor { get; set; }

		public CGSize ShadowOffset { get; set; }

		public float ShadowOpacity { get; set; }

		public CGPath ShadowPath { get; set; }

		public nfloat ShadowRadius { get; set; }

		public CGRect FrameWithoutAnchors { get; internal set; }

		public CACornerMask MaskedCorners { get; set; } = CACornerMask.MinXMinYCorner | CACornerMask.MaxXMinYCorner | CACornerMask.MinXMaxYCorner | CACornerMask.MaxXMaxYCorner;
	}

	[Flags]
	public enum CACornerMask : ulong
	{
		MinXMinYCorner = 1,
		MaxXMinYCorner = 2,
		MinXMaxYCorner = 4,
		MaxXMaxYCorner = 8,
	}
}
