using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The screen that offers the full version; buying is done in the shop.</summary>
	public class UnlockController : UIViewController
	{
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			Title = Strings.Unlock;
		}
	}
}
