/*
 * Adds a rules view field to InspectUserProfileOptionsVC.
 */
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class InspectUserProfileOptionsVC
	{
		UIView rules;
	}
}
