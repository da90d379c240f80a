/*
 * Connection handling for InspectUserProfileVC. It provides the storyboard constructor, a playerId
 * setter that also sets onBehalfOfUserId, factories for connection records, and a hamburger menu
 * that opens the options screen. The options screen receives ReloadStatus, so changes made there
 * update this screen.
 */
using System;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.iOS
{
	public partial class InspectUserProfileVC
	{
		/// <summary>
		/// Used when the runtime builds the screen from a storyboard. The handle is the native
		/// object.
		/// </summary>
		protected InspectUserProfileVC (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// The player shown, for a screen built by a storyboard.
		/// </summary>
		public string playerId {
			get => userId;
			// Keeps onBehalfOfUserId in step with the id. If the signed-in user's id is "42",
			// setting "42" gives null, and setting "77" gives "77".
			set {
				userId = value;
				onBehalfOfUserId = userId != Settings.Instance.UserId ? userId : null;
			}
		}

		/// <summary>
		/// true gives Following and false gives None, always for the inspected userId.
		/// </summary>
		UserConnectionResult GenerateUserConnectionForFollowingChange (bool following) => new UserConnectionResult { UserId = userId, Status = following ? UserConnectionStatus.Following : UserConnectionStatus.None };

		/// <summary>
		/// Maps the same way as the following factory: true becomes Following and false becomes
		/// None.
		/// </summary>
		UserConnectionResult GenerateUserConnectionForFriendChange (bool friend) => new UserConnectionResult { UserId = userId, Status = friend ? UserConnectionStatus.Following : UserConnectionStatus.None };

		/// <summary>
		/// Reloads this screen with the DENIED status.
		/// </summary>
		internal void Blocked () => ReloadStatus (UserConnectionStatus.DENIED);

		void HamburgerMenuItemTouched (object sender, EventArgs e)
		{
			// Passes the current status and ReloadStatus as the callback, so a choice made in the
			// options screen refreshes this profile.
			PresentViewController (new InspectUserProfileOptionsVC (userId, connectionStatus, ReloadStatus), true, null);
		}
	}
}
