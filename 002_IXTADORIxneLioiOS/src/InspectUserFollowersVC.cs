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
		readonly bool isFollowers;

		public InspectUserFollowersVC (List<UserConnectionResult> items, string userId, string name) : this (items, true, userId, name)
		{
		}

		public InspectUserFollowersVC (List<UserConnectionResult> items, bool isFollowers, string userId, string name)
		{
			this.items = items;
			this.isFollowers = isFollowers;
			Title = name;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			var result = isFollowers ? new UserConnectionsResult { Following = items } : new UserConnectionsResult { Followers = items };
			var page = new UserConnectionsTabView (View.Bounds, NavigationController, result, null, isFollowers ? UserConnectionsTableType.Following : UserConnectionsTableType.Followers, true, Title, this);
			View.AddSubview (page);
			page.RefreshTable ();
		}
	}
}
