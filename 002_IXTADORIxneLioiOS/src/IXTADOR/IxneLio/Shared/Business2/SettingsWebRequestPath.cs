/*
 * An enum of two request path names: pending invites and the profile picture.
 */
namespace IXTADOR.IxneLio.Shared.Business2
{
	public enum SettingsWebRequestPath { PendingInvitesViewPath, UserProfilePic }
}
