// Stand-in for UIKit's attributed text: it keeps what it is given.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class NSAttributedString : NSObject
	{
		public NSAttributedString (string text, UIStringAttributes attributes)
		{
			Value = text;
		}

		public string Value { get; }

		public override string ToString () => Value;
	}
}
