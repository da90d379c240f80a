using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.Shared
{
	public static class HelperMethods
	{
		public const string weHeading = "Avenir-Heavy";

		/// <summary>
		/// A full-screen view of the image.
		/// </summary>
		public static UIView UIImageControl (string imageName) => new UIImageView (UIImage.FromBundle (imageName)) { Frame = UIScreen.MainScreen.Bounds };

		public static void EnableDataSource (UITableView tableView, bool enabled)
		{
			tableView.AllowsSelection = enabled;
		}

		public static void DeselectAll (this UITableView tableView, bool animated)
		{
			if (tableView.IndexPathForSelectedRow != null)
				tableView.DeselectRow (tableView.IndexPathForSelectedRow, animated);
		}

		/// <summary>
		/// A setting of the app's Info.plist, or null.
		/// </summary>
		public static string GetContentOf (string key)
		{
			return NSBundle.MainBundle.InfoDictionary.ContainsKey (new NSString (key)) ? NSBundle.MainBundle.ObjectForInfoDictionary (key).ToString () : null;
		}

		public static bool InString (this string part, string text)
		{
			return text != null && text.Contains (part);
		}

		public static string ToWords (this IEnumerable<string> words, string separator)
		{
			return string.Join (separator, words);
		}

		public static NSMutableAttributedString Append (this NSMutableAttributedString text, string part, UIStringAttributes attributes, UIFont font)
		{
			attributes.Font = font;
			return text.Append (part, attributes);
		}

		/// <summary>
		/// A link part; onTap is for a view that shows the text, and none does, so it is not kept.
		/// </summary>
		public static NSMutableAttributedString Append (this NSMutableAttributedString text, string part, UIStringAttributes attributes, Func<Task> onTap)
		{
			return text.Append (part, attributes);
		}

		public static NSMutableAttributedString Append (this NSMutableAttributedString text, string part, UIStringAttributes attributes)
		{
			text.Append (new NSAttributedString (part, attributes));
			return text;
		}

		/// <summary>
		/// The text as it reads.
		/// </summary>
		public static string L (this NSMutableAttributedString text) => text.Value;
	}
}
