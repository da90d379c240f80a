using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	partial class TrainWithMeVC
	{
		[Outlet]
		UIButton btnTrainerChange { get; set; }

		[Outlet]
		UIButton btnTutorial { get; set; }

		[Outlet]
		UIButton btnUnlock { get; set; }
	}
}
