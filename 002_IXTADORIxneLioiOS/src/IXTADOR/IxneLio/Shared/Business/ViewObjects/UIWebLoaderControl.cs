/*
 * An empty UIView subclass that adds nothing to UIView.
 */
using UIKit;

namespace IXTADOR.IxneLio.Shared.Business.ViewObjects
{
	public class UIWebLoaderControl : UIView
	{
	}
}
