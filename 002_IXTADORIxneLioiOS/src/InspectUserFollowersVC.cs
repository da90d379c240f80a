/*
 * Screen listing another player's followers or following. The list passed in is wrapped in a
 * UserConnectionsResult under Following or Followers, depending on isFollowing. ViewDidLoad then
 * hosts a UserConnectionsTabView over the whole view and fills its table.
 */
using System.Collections.Generic;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Another player's followers or following, as the Social tab shows the app's user's.
	/// </summary>
	public class InspectUserFollowersVC : UIViewController
	{
		readonly List<UserConnectionResult> items;
		readonly bool isFollowing;

		/// <summary>
		/// The four-argument constructor with isFollowing set to true, so this form always shows a
		/// following list.
		/// </summary>
		public InspectUserFollowersVC (List<UserConnectionResult> items, string userId, string name) : this (items, true, userId, name)
		{
		}

		public InspectUserFollowersVC (List<UserConnectionResult> items, bool isFollowing, string userId, string name)
		{
			this.items = items;
			this.isFollowing = isFollowing;
			// Title is shown by the navigation bar and is also passed on to the tab view.
			Title = name;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// Only one of the two lists is filled, and the other keeps its default.
			var result = isFollowing ? new UserConnectionsResult { Following = items } : new UserConnectionsResult { Followers = items };
			// Built in ViewDidLoad because View.Bounds is only available once the view has loaded.
			// The table type matches the list that was filled.
			var page = new UserConnectionsTabView (View.Bounds, NavigationController, result, null, isFollowing ? UserConnectionsTableType.Following : UserConnectionsTableType.Followers, true, Title, this);
			View.AddSubview (page);
			// Fills the table after the page is in the view hierarchy.
			page.RefreshTable ();
		}
	}
}
