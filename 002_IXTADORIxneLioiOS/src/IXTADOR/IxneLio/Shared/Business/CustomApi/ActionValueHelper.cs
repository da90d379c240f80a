/*
 * Keeps two values in the standard user defaults: a notification language string, and a referrer
 * user id stored as text.
 */
using System;
using Foundation;

namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	public static class ActionValueHelper
	{
		public static string NotificationLanguage {
			get { return NSUserDefaults.StandardUserDefaults.StringForKey ("NotificationLanguage"); }
			set { NSUserDefaults.StandardUserDefaults.SetString (value, "NotificationLanguage"); }
		}

		public static Guid ReferrerUserId {
			// A missing or unparsable value reads as Guid.Empty.
			get { return Guid.TryParse (NSUserDefaults.StandardUserDefaults.StringForKey ("ReferrerUserId"), out var id) ? id : Guid.Empty; }
			set { NSUserDefaults.StandardUserDefaults.SetString (value.ToString (), "ReferrerUserId"); }
		}
	}
}
