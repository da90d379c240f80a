// Stand-in for UIKit's view controllers: the view loads on first use, and navigation and presentation call the appearance methods.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIViewController : UIResponder
	{
		UIView view;
		bool viewLoaded;
		readonly List<UIViewController> children = new List<UIViewController> ();

		internal IOSHost.Scene Scene;

		public UIViewController ()
		{
		}

		public UIViewController (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// The nib name and bundle are ignored, so the view comes from LoadView; UIKit loads the
		/// view from the named nib.
		/// </summary>
		public UIViewController (string nibName, NSBundle bundle)
		{
		}

		public UIView View {
			get {
				if (!viewLoaded) {
					viewLoaded = true;
					if (view == null)
						LoadView ();
					ViewDidLoad ();
				}
				return view;
			}
			set { view = value; }
		}

		internal UIView ViewIfLoaded => view;

		public bool IsViewLoaded => viewLoaded;

		public virtual void LoadView ()
		{
			view = new UIView (UIScreen.MainScreen.Bounds);
		}

		internal void SetViewBeforeLoad (UIView v) => view = v;

		public virtual void ViewDidLoad ()
		{
		}

		public virtual void ViewWillLayoutSubviews ()
		{
		}

		public virtual void ViewDidLayoutSubviews ()
		{
		}

		public virtual void ViewWillAppear (bool animated)
		{
		}

		public virtual void ViewDidAppear (bool animated)
		{
		}

		public virtual void ViewWillDisappear (bool animated)
		{
		}

		public virtual void ViewDidDisappear (bool animated)
		{
		}

		public virtual void DidReceiveMemoryWarning ()
		{
		}

		public virtual string Title { get; set; }

		public UIRectEdge EdgesForExtendedLayout { get; set; } = UIRectEdge.All;

		public UIUserInterfaceStyle OverrideUserInterfaceStyle { get; set; }

		public void Add (UIView view) => View.AddSubview (view);

		public UINavigationItem NavigationItem { get; } = new UINavigationItem ();

		public UITabBarItem TabBarItem { get; } = new UITabBarItem ();

		public UIViewController ParentViewController { get; internal set; }

		public UIViewController PresentingViewController { get; private set; }

		public UIViewController PresentedViewController { get; private set; }

		public UIStoryboard Storyboard { get; internal set; }

		public UINavigationController NavigationController {
			get {
				for (var c = ParentViewController; c != null; c = c.ParentViewController)
					if (c is UINavigationController n)
						return n;
				return null;
			}
		}

		public UITabBarController TabBarController {
			get {
				for (var c = ParentViewController; c != null; c = c.ParentViewController)
					if (c is UITabBarController t)
						return t;
				return null;
			}
		}

		public UIViewController[] ChildViewControllers => children.ToArray ();

		public void AddChildViewController (UIViewController child)
		{
			child.RemoveFromParentViewController ();
			children.Add (child);
			child.ParentViewController = this;
		}

		public void RemoveFromParentViewController ()
		{
			ParentViewController?.children.Remove (this);
			ParentViewController = null;
		}

		internal void Appear ()
		{
			ViewWillAppearAll ();
			ViewDidAppearAll ();
		}

		internal virtual UIViewController VisibleChild => null;

		internal void ViewWillAppearAll ()
		{
			_ = View;
			if (view.Superview == null) {
				if (ParentViewController != null)
					ParentViewController.View.AddSubview (view);
				else
					PresentingViewController?.View.Window?.AddSubview (view);
			}
			// Always passes false for animated; UIKit passes whether the transition is animated.
			ViewWillAppear (false);
			VisibleChild?.ViewWillAppearAll ();
		}

		internal void ViewDidAppearAll ()
		{
			ViewDidLayoutSubviews ();
			ViewDidAppear (false);
			VisibleChild?.ViewDidAppearAll ();
		}

		internal void ViewWillDisappearAll ()
		{
			ViewWillDisappear (false);
			VisibleChild?.ViewWillDisappearAll ();
		}

		/// <summary>
		/// As on the phone, a controller's view is in the window while it is shown: inside its container's
		/// view, or over the window when presented; a controller popped or dismissed takes its view away.
		/// </summary>
		internal void ViewDidDisappearAll ()
		{
			if (ParentViewController == null && PresentingViewController == null && !(view?.Superview is UIWindow w && w.RootViewController == this))
				view?.RemoveFromSuperview ();
			ViewDidDisappear (false);
			VisibleChild?.ViewDidDisappearAll ();
		}

		public void PresentModalViewController (UIViewController modalViewController, bool animated) => PresentViewController (modalViewController, animated, null);

		public void DismissModalViewController (bool animated) => DismissViewController (animated, null);

		public UIModalPresentationStyle ModalPresentationStyle { get; set; }

		public UIModalTransitionStyle ModalTransitionStyle { get; set; }

		public System.Threading.Tasks.Task DismissViewControllerAsync (bool animated)
		{
			DismissViewController (animated, null);
			return System.Threading.Tasks.Task.CompletedTask;
		}

		public virtual void PrepareForSegue (UIStoryboardSegue segue, NSObject sender)
		{
		}

		public virtual bool ShouldPerformSegue (string segueIdentifier, NSObject sender) => true;

		public virtual UIInterfaceOrientationMask GetSupportedInterfaceOrientations () => UIInterfaceOrientationMask.AllButUpsideDown;

		public virtual void PerformSegue (string identifier, NSObject sender)
		{
			var segue = Scene?.Segues.FirstOrDefault (s => s.Identifier == identifier);
			if (segue == null)
				throw new InvalidOperationException ("Receiver (" + GetType ().Name + ") has no segue with identifier '" + identifier + "'");
			var destination = Storyboard.Instantiate (segue.Destination);
			var storyboardSegue = new UIStoryboardSegue (identifier, this, destination);
			PrepareForSegue (storyboardSegue, sender);
			switch (segue.Kind) {
			case "show":
			case "push":
				if (NavigationController != null) {
					NavigationController.PushViewController (destination, true);
					break;
				}
				PresentViewController (destination, true, null);
				break;
			// An unwind segue only pops one level or dismisses; UIKit searches up the hierarchy
			// for the controller that has the matching unwind action.
			case "unwind":
				if (NavigationController != null && NavigationController.ViewControllers.Length > 1)
					NavigationController.PopViewController (true);
				else
					DismissViewController (true, null);
				break;
			default:
				PresentViewController (destination, true, null);
				break;
			}
		}

		UIViewController TopPresenter {
			get {
				var c = this;
				while (c.ParentViewController != null)
					c = c.ParentViewController;
				return c;
			}
		}

		public virtual void PresentViewController (UIViewController viewControllerToPresent, bool animated, Action completionHandler)
		{
			var presenter = TopPresenter;
			if (presenter.PresentedViewController != null) {
				Console.WriteLine ("Attempt to present " + viewControllerToPresent.GetType ().Name + " on " + presenter.GetType ().Name + " which is already presenting " + presenter.PresentedViewController.GetType ().Name);
				return;
			}
			presenter.PresentedViewController = viewControllerToPresent;
			viewControllerToPresent.PresentingViewController = presenter;
			// ModalPresentationStyle is not consulted, so every controller but an alert covers its
			// presenter; in UIKit over-context and popover presentations leave the presenter on
			// screen without disappearance calls.
			bool covers = !(viewControllerToPresent is UIAlertController);
			if (covers)
				presenter.ViewWillDisappearAll ();
			viewControllerToPresent.ViewWillAppearAll ();
			if (covers)
				presenter.ViewDidDisappearAll ();
			viewControllerToPresent.ViewDidAppearAll ();
			// The completion runs synchronously; UIKit calls it once the presentation has
			// finished.
			completionHandler?.Invoke ();
		}

		public virtual void DismissViewController (bool animated, Action completionHandler)
		{
			var presented = TopPresenter.PresentedViewController;
			var presenter = TopPresenter;
			if (presented == null) {
				presented = TopPresenter;
				presenter = presented.PresentingViewController;
			}
			if (presenter == null) {
				completionHandler?.Invoke ();
				return;
			}
			while (presented.PresentedViewController != null)
				presented.PresentedViewController.DismissViewController (false, null);
			bool covered = !(presented is UIAlertController);
			presented.ViewWillDisappearAll ();
			if (covered)
				presenter.ViewWillAppearAll ();
			presenter.PresentedViewController = null;
			presented.PresentingViewController = null;
			presented.ViewDidDisappearAll ();
			if (covered)
				presenter.ViewDidAppearAll ();
			completionHandler?.Invoke ();
		}
	}

	public partial class UINavigationController : UIViewController
	{
		readonly List<UIViewController> stack = new List<UIViewController> ();

		public UINavigationController ()
		{
		}

		public UINavigationController (IntPtr handle) : base (handle)
		{
		}

		public UINavigationController (string nibName, NSBundle bundle) : base (nibName, bundle)
		{
		}

		public UINavigationController (UIViewController rootViewController)
		{
			SetRoot (rootViewController);
		}

		internal void SetRoot (UIViewController root)
		{
			stack.Clear ();
			stack.Add (root);
			AddChildViewController (root);
		}

		internal override UIViewController VisibleChild => TopViewController;

		public UIViewController TopViewController => stack.LastOrDefault ();

		public UIViewController VisibleViewController => TopViewController;

		public UIViewController[] ViewControllers {
			get { return stack.ToArray (); }
			set {
				var old = TopViewController;
				foreach (var c in stack)
					c.RemoveFromParentViewController ();
				stack.Clear ();
				foreach (var c in value) {
					stack.Add (c);
					AddChildViewController (c);
				}
				if (old != TopViewController && IsViewLoaded) {
					old?.ViewWillDisappearAll ();
					TopViewController?.ViewWillAppearAll ();
					old?.ViewDidDisappearAll ();
					TopViewController?.ViewDidAppearAll ();
				}
				DidChangeValue ("visibleViewController");
			}
		}

		public UINavigationBar NavigationBar { get; } = new UINavigationBar ();

		public bool NavigationBarHidden { get; set; }

		public void SetNavigationBarHidden (bool hidden, bool animated) => NavigationBarHidden = hidden;

		public virtual void PushViewController (UIViewController viewController, bool animated)
		{
			var old = TopViewController;
			stack.Add (viewController);
			AddChildViewController (viewController);
			old?.ViewWillDisappearAll ();
			viewController.ViewWillAppearAll ();
			old?.ViewDidDisappearAll ();
			viewController.ViewDidAppearAll ();
			DidChangeValue ("visibleViewController");
		}

		public virtual UIViewController PopViewController (bool animated)
		{
			if (stack.Count < 2)
				return null;
			var old = TopViewController;
			stack.RemoveAt (stack.Count - 1);
			old.ViewWillDisappearAll ();
			TopViewController.ViewWillAppearAll ();
			old.RemoveFromParentViewController ();
			old.ViewDidDisappearAll ();
			TopViewController.ViewDidAppearAll ();
			DidChangeValue ("visibleViewController");
			return old;
		}

		public virtual UIViewController[] PopToRootViewController (bool animated)
		{
			var popped = new List<UIViewController> ();
			if (stack.Count < 2)
				return popped.ToArray ();
			var old = TopViewController;
			popped.AddRange (stack.Skip (1));
			stack.RemoveRange (1, stack.Count - 1);
			old.ViewWillDisappearAll ();
			TopViewController.ViewWillAppearAll ();
			foreach (var c in popped)
				c.RemoveFromParentViewController ();
			old.ViewDidDisappearAll ();
			TopViewController.ViewDidAppearAll ();
			DidChangeValue ("visibleViewController");
			return popped.ToArray ();
		}
	}

	public class UITabBarController : UIViewController
	{
		UIViewController[] controllers = new UIViewController[0];

		public UITabBarController ()
		{
		}

		public UITabBarController (IntPtr handle) : base (handle)
		{
		}

		internal override UIViewController VisibleChild => SelectedViewController;

		public UITabBar TabBar { get; } = new UITabBar ();

		public UIViewController[] ViewControllers {
			get { return controllers; }
			set {
				// Earlier controllers stay children and the selection is left as it was; UIKit
				// removes the old children when the list is replaced.
				controllers = value ?? new UIViewController[0];
				foreach (var c in controllers)
					AddChildViewController (c);
			}
		}

		nint selectedIndex;

		/// <summary>
		/// Choosing another tab takes the shown one away and shows the chosen one.
		/// </summary>
		public nint SelectedIndex {
			get { return selectedIndex; }
			set {
				var old = SelectedViewController;
				selectedIndex = value;
				if (old != SelectedViewController && IsViewLoaded) {
					old?.ViewWillDisappearAll ();
					SelectedViewController?.ViewWillAppearAll ();
					old?.ViewIfLoaded?.RemoveFromSuperview ();
					old?.ViewDidDisappearAll ();
					SelectedViewController?.ViewDidAppearAll ();
				}
				DidChangeValue ("selectedViewController");
			}
		}

		public UIViewController SelectedViewController => SelectedIndex >= 0 && SelectedIndex < controllers.Length ? controllers[SelectedIndex] : null;
	}

	public class UITabBar : UIView
	{
	}

	public class UITabBarItem : NSObject
	{
		public string Title { get; set; }
	}

	public class UINavigationItem : NSObject
	{
		public string Title { get; set; }

		public UIBarButtonItem LeftBarButtonItem { get; set; }

		public UIBarButtonItem RightBarButtonItem { get; set; }

		public UIBarButtonItem BackBarButtonItem { get; set; }

		public bool HidesBackButton { get; set; }

		public void SetHidesBackButton (bool hides, bool animated) => HidesBackButton = hides;

		public UIView TitleView { get; set; }

		public UIBarButtonItem[] RightBarButtonItems { get; set; }

		public void SetRightBarButtonItem (UIBarButtonItem item, bool animated) => RightBarButtonItem = item;

		public void SetLeftBarButtonItem (UIBarButtonItem item, bool animated) => LeftBarButtonItem = item;

		/// <summary>
		/// The first item is the right-most one.
		/// </summary>
		public void SetRightBarButtonItems (UIBarButtonItem[] items, bool animated)
		{
			RightBarButtonItems = items;
			RightBarButtonItem = items?.Length > 0 ? items[0] : null;
		}
	}

	public class UIBarButtonItem : NSObject
	{
		public UIBarButtonItem ()
		{
		}

		public UIBarButtonItem (string title, UIBarButtonItemStyle style, EventHandler handler)
		{
			Title = title;
			if (handler != null)
				Clicked += handler;
		}

		public UIBarButtonItem (UIImage image, UIBarButtonItemStyle style, EventHandler handler)
		{
			Image = image;
			if (handler != null)
				Clicked += handler;
		}

		public UIBarButtonItem (UIView customView)
		{
			CustomView = customView;
		}

		public string Title { get; set; }

		public UIImage Image { get; set; }

		public UIView CustomView { get; set; }

		public UIBarButtonItemStyle Style { get; set; }

		public bool Enabled { get; set; } = true;

		public event EventHandler Clicked;

		internal void Click () => Clicked?.Invoke (this, EventArgs.Empty);
	}

	public enum UIBarButtonItemStyle : long
	{
		Plain,
		Bordered,
		Done,
	}

	public class UIStoryboardSegue : NSObject
	{
		public UIStoryboardSegue (string identifier, UIViewController source, UIViewController destination)
		{
			Identifier = identifier;
			SourceViewController = source;
			DestinationViewController = destination;
		}

		public string Identifier { get; }

		public UIViewController SourceViewController { get; }

		public UIViewController DestinationViewController { get; }
	}

	/// <summary>
	/// Reads the scenes of a storyboard file in the app's folder.
	/// </summary>
	public class UIStoryboard : NSObject
	{
		readonly IOSHost.StoryboardFile file;

		UIStoryboard (IOSHost.StoryboardFile file)
		{
			this.file = file;
		}

		/// <summary>
		/// The bundle argument is ignored.
		/// </summary>
		public static UIStoryboard FromName (string name, NSBundle storyboardBundleOrNil) => new UIStoryboard (IOSHost.StoryboardFile.Load (name));

		public UIViewController InstantiateInitialViewController () => Instantiate (file.Initial);

		public UIViewController InstantiateViewController (string identifier)
		{
			var scene = file.Scenes.FirstOrDefault (s => s.StoryboardId == identifier);
			if (scene == null)
				throw new InvalidOperationException ("Storyboard doesn't contain a view controller with identifier '" + identifier + "'");
			return Instantiate (scene);
		}

		internal UIViewController Instantiate (IOSHost.Scene scene)
		{
			var controller = IOSHost.StoryboardFile.Create (scene);
			controller.Storyboard = this;
			controller.Scene = scene;
			controller.TabBarItem.Title = scene.TabTitle;
			if (controller is UINavigationController nav && scene.Root != null)
				nav.SetRoot (Instantiate (scene.Root));
			if (controller is UITabBarController tabs)
				tabs.ViewControllers = scene.Tabs.Select (id => Instantiate (id)).ToArray ();
			controller.AwakeFromNib ();
			return controller;
		}

		internal UIViewController Instantiate (string sceneId) => Instantiate (file.Scenes.First (s => s.Id == sceneId));
	}

	public enum UIModalPresentationStyle : long
	{
		FullScreen,
		FormSheet = 2,
		OverCurrentContext = 6,
		Popover = 7,
	}

	public enum UIModalTransitionStyle : long
	{
		CoverVertical,
		FlipHorizontal,
		CrossDissolve,
	}
}
