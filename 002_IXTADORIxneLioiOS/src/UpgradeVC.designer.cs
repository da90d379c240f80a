using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class UpgradeVC
	{
		[Outlet]
		UIView OverlayView { get; set; }
	}
}
