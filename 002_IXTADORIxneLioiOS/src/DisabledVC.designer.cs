using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register ("DisabledVC")]
	partial class DisabledVC
	{
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
