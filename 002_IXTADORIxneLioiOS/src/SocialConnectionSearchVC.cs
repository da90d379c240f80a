using CoreGraphics;
using System;
using UIKit;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Services;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.iOS.MobileServices;

namespace IXTADOR.IxneLio.iOS
{
	public class SocialConnectionSearchVC : UIViewController
	{
		readonly bool iPad;
		private UIActivityIndicatorView activityIndicator;
		private SearchBox searchBox;
		private UITableView searchResultTableView;
		private UILabel noHitsLabel;
		/// <summary>
		/// searchText starts empty rather than null.
		/// </summary>
		private bool reload = false;
		private string searchText = "";
		private ImportantMessageBanner connectivityBanner;
		private nfloat statusBarHeight;

		public SocialConnectionSearchVC ()
		{
		}

		public void ActivateIndicator(bool animate)
		{
		}

		public override void ViewDidLoad ()
		{
		}

		void CreateSearchResultTableView()
		{
		}

		public override void ViewDidAppear(bool animated)
		{
		}

		async void SetDataSource(string text) {}

        /// <summary>
        /// Called when connectivity changes, with the new online state.
        /// </summary>
        private void NetworkChanged(bool isOnline)
        {
        }

		public override void ViewDidDisappear(bool animated)
		{
		}

		void HandleTouchEvent(object sender, EventArgs e)
		{
		}
    }
}
