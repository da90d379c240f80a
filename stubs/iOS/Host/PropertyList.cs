// Stand-in for the iOS property-list reader: an XML plist file as an NSDictionary.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Foundation;

namespace IOSHost
{
	static class PropertyList
	{
		public static NSDictionary Read (string path)
		{
			if (!File.Exists (path))
				return new NSDictionary ();
			return (NSDictionary)Value (XDocument.Load (path).Root.Elements ().First ());
		}

		static NSObject Value (XElement e)
		{
			switch (e.Name.LocalName) {
			case "dict":
				var elements = e.Elements ().ToArray ();
				var keys = new object[elements.Length / 2];
				var values = new object[elements.Length / 2];
				for (int i = 0; i < keys.Length; i++) {
					keys[i] = elements[2 * i].Value;
					values[i] = Value (elements[2 * i + 1]);
				}
				return NSDictionary.FromObjectsAndKeys (values, keys);
			case "array":
				return new NSArray (e.Elements ().Select (Value).ToArray ());
			case "integer":
			case "real":
				return new NSNumber (double.Parse (e.Value, System.Globalization.CultureInfo.InvariantCulture));
			case "true":
				return new NSNumber (1);
			case "false":
				return new NSNumber (0);
			// Date and data elements come out as NSString here, while a real property list gives
			// NSDate and NSData.
			default:
				return new NSString (e.Value);
			}
		}
	}
}
