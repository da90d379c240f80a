// Stand-in for Core Animation's layers: the values the app gives a view's layer.
using System;
using Foundation;

namespace CoreAnimation
{
	public class CALayer : NSObject
	{
		public nfloat CornerRadius { get; set; }

		public bool MasksToBounds { get; set; }
	}
}
