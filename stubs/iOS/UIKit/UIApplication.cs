// Stand-in for UIKit's application, delegate, window, device and screen; UIApplication.Main starts the driver.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIApplication : UIResponder
	{
		internal readonly List<string> OpenedUrls = new List<string> ();

		public static UIApplication SharedApplication { get; private set; }

		public UIApplicationDelegate Delegate { get; set; }

		public UIWindow KeyWindow { get; internal set; }

		/// <summary>
		/// Always Portrait here; UIKit reports the interface's current orientation.
		/// </summary>
		public UIInterfaceOrientation StatusBarOrientation => UIInterfaceOrientation.Portrait;

		/// <summary>
		/// Always a 20-point strip as wide as the screen; UIKit reports the real status bar frame,
		/// which differs by device and is zero when the bar is hidden.
		/// </summary>
		public CGRect StatusBarFrame => new CGRect (0, 0, UIScreen.MainScreen.Bounds.Width, 20);

		public nint ApplicationIconBadgeNumber { get; set; }

		public bool NetworkActivityIndicatorVisible { get; set; }

		public UIStatusBarStyle StatusBarStyle { get; set; }

		/// <summary>
		/// Only records the URL and always returns true; UIKit hands the URL to the system and
		/// returns false when nothing can open it.
		/// </summary>
		public bool OpenUrl (NSUrl url)
		{
			OpenedUrls.Add (url.AbsoluteString);
			return true;
		}

		public static readonly NSString DidEnterBackgroundNotification = new NSString ("UIApplicationDidEnterBackgroundNotification");
		public static readonly NSString WillEnterForegroundNotification = new NSString ("UIApplicationWillEnterForegroundNotification");
		public static readonly NSString DidBecomeActiveNotification = new NSString ("UIApplicationDidBecomeActiveNotification");
		public static readonly NSString WillResignActiveNotification = new NSString ("UIApplicationWillResignActiveNotification");
		public static readonly NSString WillTerminateNotification = new NSString ("UIApplicationWillTerminateNotification");

		public static class Notifications
		{
			public static NSObject ObserveDidEnterBackground (EventHandler<NSNotificationEventArgs> handler) => Observe (DidEnterBackgroundNotification, handler);

			public static NSObject ObserveWillEnterForeground (EventHandler<NSNotificationEventArgs> handler) => Observe (WillEnterForegroundNotification, handler);

			public static NSObject ObserveDidBecomeActive (EventHandler<NSNotificationEventArgs> handler) => Observe (DidBecomeActiveNotification, handler);

			public static NSObject ObserveWillResignActive (EventHandler<NSNotificationEventArgs> handler) => Observe (WillResignActiveNotification, handler);

			public static NSObject ObserveWillTerminate (EventHandler<NSNotificationEventArgs> handler) => Observe (WillTerminateNotification, handler);

			static NSObject Observe (NSString name, EventHandler<NSNotificationEventArgs> handler) => NSNotificationCenter.DefaultCenter.AddObserver (name, n => handler (null, new NSNotificationEventArgs (n)));
		}

		/// <summary>
		/// Hands the delegate a device token for push notifications, as Apple's push service would.
		/// </summary>
		public void RegisterForRemoteNotifications ()
		{
			// Registration never reaches the push service, so
			// FailedToRegisterForRemoteNotifications is never called here; in UIKit registration
			// can fail.
			IsRegisteredForRemoteNotifications = true;
			IOSHost.MainLoop.Post (() => Delegate.RegisteredForRemoteNotifications (this, NSData.FromArray (new byte[32])));
		}

		public bool IsRegisteredForRemoteNotifications { get; private set; }

		public static readonly NSString LaunchOptionsRemoteNotificationKey = new NSString ("UIApplicationLaunchOptionsRemoteNotificationKey");

		/// <summary>
		/// principalClassName and args are ignored and a plain UIApplication is always made; UIKit
		/// instantiates the named principal class.
		/// </summary>
		public static void Main (string[] args, string principalClassName, string delegateClassName)
		{
			IOSHost.MainLoop.Start ();
			IOSHost.NativeLibraries.Register ();
			Environment.CurrentDirectory = AppContext.BaseDirectory;
			var app = new UIApplication ();
			SharedApplication = app;
			var type = IOSHost.StoryboardFile.FindRegistered (delegateClassName);
			app.Delegate = (UIApplicationDelegate)Activator.CreateInstance (type, true);
			IOSHost.Driver.Run (app);
		}
	}

	public enum UIStatusBarStyle : long
	{
		Default,
		LightContent,
	}

	public enum UIUserInterfaceStyle : long
	{
		Unspecified,
		Light,
		Dark,
	}

	/// <summary>
	/// The phone's clipboard.
	/// </summary>
	public class UIPasteboard : NSObject
	{
		public static UIPasteboard General { get; } = new UIPasteboard ();

		string text;

		internal bool Changed;

		public string String {
			get { return text; }
			set { text = value; Changed = true; }
		}
	}

	public class UIApplicationDelegate : UIResponder
	{
		public virtual UIWindow Window { get; set; }

		public virtual bool FinishedLaunching (UIApplication application, NSDictionary launchOptions) => true;

		public virtual void OnActivated (UIApplication application)
		{
		}

		public virtual void OnResignActivation (UIApplication application)
		{
		}

		public virtual void DidEnterBackground (UIApplication application)
		{
		}

		public virtual void WillEnterForeground (UIApplication application)
		{
		}

		public virtual void WillTerminate (UIApplication application)
		{
		}

		public virtual void ReceiveMemoryWarning (UIApplication application)
		{
		}

		public virtual void RegisteredForRemoteNotifications (UIApplication application, NSData deviceToken)
		{
		}

		public virtual void FailedToRegisterForRemoteNotifications (UIApplication application, NSError error)
		{
		}

		public virtual void ReceivedRemoteNotification (UIApplication application, NSDictionary userInfo)
		{
		}
	}

	public class UIWindow : UIView
	{
		UIViewController root;
		bool visible;

		public UIWindow (CGRect frame) : base (frame)
		{
		}

		public UIViewController RootViewController {
			get { return root; }
			set {
				var old = root;
				if (visible)
					old?.ViewWillDisappearAll ();
				old?.ViewIfLoaded?.RemoveFromSuperview ();
				root = value;
				if (root != null)
					AddSubview (root.View);
				DidChangeValue ("rootViewController");
				if (visible) {
					old?.ViewDidDisappearAll ();
					root?.Appear ();
				}
			}
		}

		public void MakeKeyAndVisible ()
		{
			UIApplication.SharedApplication.KeyWindow = this;
			if (!visible) {
				visible = true;
				root?.Appear ();
			}
		}
	}

	public class UIDevice : NSObject
	{
		public static UIDevice CurrentDevice { get; } = new UIDevice ();

		public UIUserInterfaceIdiom UserInterfaceIdiom => UIUserInterfaceIdiom.Phone;

		public string SystemName => "iOS";

		/// <summary>
		/// Fixed values here; UIKit reports the running device's own version and model, and Name is
		/// the host machine's name rather than the device's.
		/// </summary>
		public string SystemVersion => "12.4";

		public string Model => "iPhone";

		public string Name => Environment.MachineName;

		NSUuid identifierForVendor;

		/// <summary>
		/// Kept in the app's data folder, so it stays the same from one start to the next.
		/// </summary>
		public NSUuid IdentifierForVendor {
			get {
				if (identifierForVendor == null) {
					var file = System.IO.Path.Combine (IOSHost.AppContainer.Library, "identifierForVendor");
					if (!System.IO.File.Exists (file))
						System.IO.File.WriteAllText (file, Guid.NewGuid ().ToString ().ToUpperInvariant ());
					identifierForVendor = new NSUuid (System.IO.File.ReadAllText (file));
				}
				return identifierForVendor;
			}
		}

		public UIDeviceOrientation Orientation => UIDeviceOrientation.Portrait;

		public static readonly NSString OrientationDidChangeNotification = new NSString ("UIDeviceOrientationDidChangeNotification");

		public bool BatteryMonitoringEnabled { get; set; }

		/// <summary>
		/// Reads as a full battery whenever monitoring is on; UIKit gives the measured level, and
		/// -1 only while monitoring is off.
		/// </summary>
		public float BatteryLevel => BatteryMonitoringEnabled ? 1f : -1f;

		public UIDeviceBatteryState BatteryState => BatteryMonitoringEnabled ? UIDeviceBatteryState.Full : UIDeviceBatteryState.Unknown;

		public bool CheckSystemVersion (int major, int minor)
		{
			var v = new Version (SystemVersion);
			return v.Major > major || (v.Major == major && v.Minor >= minor);
		}
	}

	public enum UIDeviceOrientation : long
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		FaceUp,
		FaceDown,
	}

	public enum UIDeviceBatteryState : long
	{
		Unknown,
		Unplugged,
		Charging,
		Full,
	}

	public enum UIUserInterfaceIdiom : long
	{
		Unspecified = -1,
		Phone,
		Pad,
	}

	public class UIScreen : NSObject
	{
		public static UIScreen MainScreen { get; } = new UIScreen ();

		/// <summary>
		/// A fixed 375 by 667 screen at scale 2; UIKit reports the actual device screen.
		/// </summary>
		public CGRect Bounds => new CGRect (0, 0, 375, 667);

		public CGRect ApplicationFrame => Bounds;

		public nfloat Scale => 2;
	}

	public enum UIInterfaceOrientation : long
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeRight,
		LandscapeLeft,
	}
}
