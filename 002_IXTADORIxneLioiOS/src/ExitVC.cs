/*
 * Declares an empty view controller subclass that adds no behaviour of its own.
 */
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public class ExitVC : UIViewController
	{
	}
}
