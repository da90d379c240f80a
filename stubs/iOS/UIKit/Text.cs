// Stand-in for UIKit's attributed text and bezier paths: they keep what they are given.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIStringAttributes : NSObject
	{
		public UIFont Font { get; set; }
	}

	public class NSAttributedString : NSObject
	{
		public NSAttributedString (string text, UIStringAttributes attributes)
		{
			Value = text;
		}

		public string Value { get; }

		public override string ToString () => Value;
	}

	public class UIBezierPath : NSObject
	{
		public static UIBezierPath FromRoundedRect (CGRect rect, nfloat cornerRadius) => new UIBezierPath ();

		public void AppendPath (UIBezierPath path)
		{
		}

		public bool UsesEvenOddFillRule { get; set; }

		public CGPath CGPath { get; } = new CGPath ();
	}
}
