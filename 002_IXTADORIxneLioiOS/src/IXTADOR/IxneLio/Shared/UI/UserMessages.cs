/*
 * Shows a plain alert with one "OK" button and no delegate, so dismissing it triggers nothing
 * else.
 */
using UIKit;

namespace IXTADOR.IxneLio.Shared.UI
{
	public static class UserMessages
	{
		public static void ShowMessage (string title, string text)
		{
			new UIAlertView (title, text, null, "OK").Show ();
		}
	}
}
