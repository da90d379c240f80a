// Stand-in for Foundation's attributed strings and UIKit's text attributes: the text is kept, the attributes only stored.
using System.Text;
using UIKit;

namespace Foundation
{
	public class NSAttributedString : NSObject
	{
		public NSAttributedString (string text, UIStringAttributes attributes = null)
		{
			Value = text;
		}

		public virtual string Value { get; }

		public nint Length => Value.Length;

		public override string ToString () => Value;
	}

	public class NSMutableAttributedString : NSAttributedString
	{
		readonly StringBuilder text = new StringBuilder ();

		public NSMutableAttributedString () : base ("")
		{
		}

		public override string Value => text.ToString ();

		public void Append (NSAttributedString part)
		{
			text.Append (part.Value);
		}
	}
}

namespace UIKit
{
	public enum NSUnderlineStyle : long
	{
		None,
		Single,
	}
}
