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

		/// <summary>
		/// The table type defaults to followers. onBehalfOf marks a list viewed for another user,
		/// named by name.
		/// </summary>
		public UserConnectionsTabView(CGRect rect, UINavigationController navigationController, UserConnectionsResult userConnectionsResult, Action<bool> activateActivityIndicator, UserConnectionsTableType tableType = UserConnectionsTableType.Followers, bool onBehalfOf = false, string name = null, UIViewController controller = null)
		{
		}

		public void SetFlushCache(Action<UserConnectionsTableType> action)
		{
		}

		public void SetNavigateToInviteTab(Action action)
		{
		}

		public void ScrollTo(NSIndexPath indexPath)
		{
		}
	}
}
