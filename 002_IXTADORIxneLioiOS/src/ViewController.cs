using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The main screen, whose image view shows the user's profile picture when no other view is given.
	/// </summary>
	public class ViewController : UIViewController
	{
		public static ViewController Instance { get; private set; }

		public UIImageView profileImageView { get; set; }
	}
}
