// Stand-in for iOS's Social framework: the app names the namespace only.
namespace Social
{
	public class SLComposeViewController : UIKit.UIViewController
	{
	}
}
