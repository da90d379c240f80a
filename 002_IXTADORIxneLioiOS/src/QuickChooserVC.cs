/*
 * Lets the user pick an age group by tapping one of many tagged buttons, each with an image view
 * tagged 50 higher. On load it takes the shared Model, subscribes to the "m_messageData"
 * notification, sets which image views show and reports a Google Analytics screen view. A tap
 * stores the button's tag in the Model, saves the active user, posts that same notification, then
 * pops this screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using Masonry;
using CoreGraphics;
using Google.Analytics;

namespace IXTADOR.IxneLio.iOS
{
	[Register ("QuickChooserVC")]
	public partial class QuickChooserVC : UIViewController
	{
		private Model _model;

		private UIImage _buttonImage;
		public int CurrentLevelInMonths;
		private bool ageIsVisible;
		private NSObject ageObserver;

		public QuickChooserVC (IntPtr handle) : base (handle)
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			_model = Model.Instance;

			// The token is kept so ViewDidDisappear can unregister it; this observer also receives
			// the notification posted on a tap.
			ageObserver = NSNotificationCenter.DefaultCenter.AddObserver (new NSString ("m_messageData"), AgeSelectionChanged);
			Title = "Quick Chooser";
			LoadResources ();

			var googleAnalyticsScreenName = "Quick Chooser Screen";
			var tracker = HelperClass.GetDefaultTracker();
			tracker.Set(GaiConstants.ScreenName, googleAnalyticsScreenName);
			tracker.Send(DictionaryBuilder.CreateScreenView().Build());

		}

		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear (animated);
			// Gone from the navigation stack: its observer goes with it
			if (NavigationController == null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (ageObserver);
		}

		#region Button behaviour

		[Action ("onClickButton:")]
		void onClickButton (NSObject sender)
		{
			var button = (UIButton)sender;
			Console.Out.WriteLine ("button selected with tag " + button.Tag);
			_model.ActivatedAgeGroup = (int)button.Tag;
			_model.GetPlayerByID (_model.ActiveUserID);
			_model.AgeGroupImages = true;
			_model.SaveActiveUser ();

			NSNotificationCenter.DefaultCenter.PostNotificationName (new NSString ("m_messageData"), this);
			// A zero delay queues the pop on the run loop, so it runs after this handler has
			// returned.
			PerformSelector (new ObjCRuntime.Selector ("NavigateBack"), null, 0);

		}

		[Export ("NavigateBack")]
		void NavigateBack ()
		{
			NavigationController.PopViewController (true);
		}

		#endregion

		IEnumerable<T> GetViewAll<T> (UIView view = null) where T : UIView
		{
			view = view ?? View;
			// Returns the root's own matching subviews first, then each subview's matches, found
			// recursively.
			return view.Subviews.OfType<T> ().Concat (view.Subviews.SelectMany (v => GetViewAll<T> (v)));
		}

		UIView GetViewByTag (nint tag) => View.ViewWithTag (tag);

		private void LoadResources ()
		{

			foreach (var button in GetViewAll<UIButton>()) {

				var trophy = GetViewByTag (button.Tag + 50) as UIImageView;
				// The image view's tag is the button's tag plus 50, so button 12 hides view 62 and
				// button 15 hides view 65; every other one is shown.
				trophy.Hidden = button.Tag == 12 || button.Tag == 15;
			}
		}

		private void setButton (UIButton button)
		{
		}

		#region Notification Observerss

		void AgeSelectionChanged (NSNotification notification)
		{
		}


		#endregion
	}
}
