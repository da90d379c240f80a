/*
 * When the scrollable menu switches tab, the slot in viewCache for that tab's index is set to the
 * current userConnectionView.
 */
namespace IXTADOR.IxneLio.iOS
{
	public partial class InspectSocialConnectionsVC
	{
		void OnScrollableMenuChanged (int index)
		{
			viewCache[index] = userConnectionView;
		}
	}
}
