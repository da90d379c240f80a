using System.Collections.Generic;
using Foundation;

namespace IXTADOR.IxneLio.Shared
{
	public static class EventKeyUtils
	{
		/// <summary>
		/// The attributes of an analytics event; those not given are left out.
		/// </summary>
		public static NSDictionary KeyToDictionary (string width = null, string source = null, string user = null)
		{
			var keys = new List<object> ();
			var values = new List<object> ();
			foreach (var pair in new[] { ("width", width), ("source", source), ("user", user) }) {
				if (pair.Item2 != null) {
					keys.Add (pair.Item1);
					values.Add (pair.Item2);
				}
			}
			return NSDictionary.FromObjectsAndKeys (values.ToArray (), keys.ToArray ());
		}

		/// <summary>
		/// An analytics screen's key, e.g. "Screen_TrainWithMe".
		/// </summary>
		public static string KeyToStringWithSeperator (string screenName) => "Screen_" + screenName;
	}
}
