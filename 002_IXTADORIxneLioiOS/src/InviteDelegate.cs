/*
 * An empty subclass of the Facebook share kit's AppInviteDialogDelegate, so every callback keeps
 * the base behaviour.
 */
using Facebook.ShareKit;

namespace IXTADOR.IxneLio.iOS
{
	public class InviteDelegate : AppInviteDialogDelegate
	{
	}
}
