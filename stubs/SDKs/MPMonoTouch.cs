// Stand-in for MPMonoTouch's AlertView: a two-button alert whose second button runs the action.
using System;
using UIKit;

namespace MPMonoTouch
{
	public static class AlertView
	{
		public static void Show (string title, string message, string cancel, string ok, Action onOk)
		{
			var alert = new UIAlertView (title, message, null, cancel, ok);
			alert.Clicked += (sender, e) => {
				if (e.ButtonIndex == 1)
					onOk ();
			};
			alert.Show ();
		}
	}
}
