/*
 * A view holding one grouped table of user connections, driven by a SocialTabDataSource. All
 * constructors lead to the first, which creates the table, attaches the data source and adds the
 * table as a subview. The tab constructor also subscribes to the connections' Changed event and
 * refreshes at once. The third constructor builds a page for another user with an empty result and
 * onBehalfOf set. Refresh, cache-flush and invite-navigation hooks are passed through to the data
 * source.
 */
using IXTADOR.IxneLio.iOS.MobileServices;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using IXTADOR.IxneLio.Shared.Services;

namespace IXTADOR.IxneLio.iOS
{
	public class UserConnectionsTabView : UIView
	{
		public readonly UITableView UserConnectionsTable;

		private readonly SocialTabDataSource dataSource;
		private bool onBehalfOf;

		public UserConnectionsTabView(CGRect rect, UINavigationController navigationController, UserConnectionsResult userConnectionsResult, Action<bool> activateActivityIndicator, UserConnectionsTableType tableType = UserConnectionsTableType.Followers, bool onBehalfOf = false, string name = null, UIViewController controller = null)
			: base (rect)
		{
			this.onBehalfOf = onBehalfOf;
			UserConnectionsTableType = tableType;
			// The table takes the view's bounds at construction; the tab constructor passes
			// CGRect.Empty, so its table starts zero-sized.
			UserConnectionsTable = new UITableView (Bounds, UITableViewStyle.Grouped);
			dataSource = new SocialTabDataSource (userConnectionsResult, navigationController, UserConnectionsTable, activateActivityIndicator, tableType, onBehalfOf, name, controller);
			UserConnectionsTable.Source = dataSource;
			AddSubview (UserConnectionsTable);
		}

		/// <summary>
		/// The page of tab 0, 1 or 2 (Find &amp; Invite, Followers, Following) of the app's user; it follows their lists as they come.
		/// </summary>
		public UserConnectionsTabView(UserConnections userConnections, int tab, UINavigationController navigationController, Action<bool> activateActivityIndicator)
			: this (CGRect.Empty, navigationController, userConnections, activateActivityIndicator, (UserConnectionsTableType)tab, controller: navigationController.TopViewController)
		{
			userConnections.Changed += RefreshTable;
			// Fills the table immediately, then again on each Changed event.
			RefreshTable ();
		}

		/// <summary>
		/// An empty page of another player's lists, named by name.
		/// </summary>
		public UserConnectionsTabView(UIViewController controller, string userId, string name)
			: this (controller.View.Bounds, controller.NavigationController, new UserConnectionsResult (), null, UserConnectionsTableType.Followers, true, name, controller)
		{
		}

		public UserConnectionsTableType UserConnectionsTableType { get; }

		public void FirstResponder()
		{
			ResignFirstResponder ();
		}

		public void RefreshTable()
		{
			dataSource.Update ();
		}

		public void SetFlushCache(Action<UserConnectionsTableType> action)
		{
			// Replaces any action set earlier on the data source.
			dataSource.FlushOtherTabs = action;
		}

		public void SetNavigateToInviteTab(Action action)
		{
			dataSource.NavigateToInviteTab = action;
		}

		public void ScrollTo(NSIndexPath indexPath)
		{
		}
	}
}
