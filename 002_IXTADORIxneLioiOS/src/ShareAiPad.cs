/*
 * Lets a scroll view bounce vertically only when its content overflows.
 */
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class ShareAiPad
	{
		public static void ResistScrolling (UIScrollView view)
		{
			view.AlwaysBounceVertical = false;
		}
	}
}
