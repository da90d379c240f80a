/*
 * Drives the app's launch and lifecycle. On launch it sets up the shared model, stored data,
 * appearance, analytics and messaging. It then shows the Main storyboard's initial view controller
 * in a new window and handles any notification that launched the app. Static members give the rest
 * of the app the tab bar, window, image cache, UI task scheduler and tracking helpers. Each
 * activation subscribes UpdateNetworkAvailability to network changes, and each resignation or move
 * to the background removes it again. The first activation asks the server for the training-mode
 * result; later activations refresh trophy data instead.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Facebook.CoreKit;
using Foundation;
using global::Xamarin;
using Google.Analytics;
using IXTADOR.IxneLio.iOS.BIA;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business2.RequestParameters;
using UIKit;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.UI;
using Firebase.CloudMessaging;
using ObjCRuntime;
using IXTADOR.IxneLio.Shared.Business.CustomApi;

namespace IXTADOR.IxneLio.iOS
{
    using IXTADOR.IxneLio.Shared.Business.Stuff;
    using IXTADOR.IxneLio.Shared.Business.Stuff.Constants;
    using IXTADOR.IxneLio.Shared.UI;
    using Annotations;

    [Register("AppDelegate")]
    public class AppDelegate : UIApplicationDelegate
    {
        /// <summary>
        /// False until the first OnActivated. That first call takes the training-mode branch, and
        /// every later call refreshes trophies.
        /// </summary>
        private bool isStartup = false;

        /// <summary>
        /// Captured in FinishedLaunching from the main thread's synchronization context, so tasks
        /// scheduled on it run on the UI thread. It is null before launch.
        /// </summary>
        public static TaskScheduler uiContext;
        public static StartupMode StartupMode;
        /// <summary>
        /// Set from Model.Instance in FinishedLaunching. UpdateNetworkAvailability and
        /// UpdateTrophyData read it.
        /// </summary>
        Model model;

        public AppDelegate()
        {
        }
        public override UIWindow Window { get; set; }

        public UIViewController Controller { get; set; }

        /// <summary>
        /// Reads and writes the window's root controller, so it throws if Window has not been
        /// created yet.
        /// </summary>
        public UIViewController RootViewController
        {
            get { return Window.RootViewController; }
            set { Window.RootViewController = value; }
        }

        public static System.Drawing.RectangleF ScreenRect { get; set; }

        public static Reachability Reachable { get; set; }

        /// <summary>
        /// The tab bar the app starts with: the front page's navigation, then the social hub's.
        /// </summary>
        public static UITabBarController MainTabBarController => (UIApplication.SharedApplication.Delegate as AppDelegate)?.RootViewController as UITabBarController;

        public static UIWindow MainWindow => UIApplication.SharedApplication.Delegate?.Window;

        public static ImageCache Cache { get; } = new ImageCache();

        public static RunTime RunTime { get; } = new RunTime();

        /// <summary>
        /// Set only where the app runs in a split view; the tab bar is then its second child.
        /// </summary>
        public static UISplitViewController SplitViewController { get; set; }

        /// <summary>
        /// Sends a Share event, with the action stored under the ShareAction key.
        /// </summary>
        public static void TrackShareEvent(string shareAction)
        {
            Insights.Track("Share", new System.Collections.Generic.Dictionary<string, string> { { "ShareAction", shareAction } });
        }

        public static void TrackEvent(string category, string action, string label, int value)
        {
            GATracker.RegisterEvent(category, action, label, value);
        }

        /// <summary>
        /// A null exception is passed on as a null string.
        /// </summary>
        public static void LogError(Exception exception)
        {
            InsightsLogHandler.WriteErrorToInsights(exception?.ToString());
        }

        public string DeviceToken { get; set; }

        /// <summary>
        /// Setup runs in this fixed order on the main thread, which is why uiContext is captured
        /// here. The window and its root controller are built last, so ProcessNotification runs
        /// after the UI is visible.
        /// </summary>
        public override bool FinishedLaunching(UIApplication application, NSDictionary launchOptions)
        {
            model = Model.Instance;
            SharedService.SetupSharedLibrary();
            FirstTimeSetup();
            GameStorage.RestoreFromKeyChain();
            Appearance.AppStart();
            Insights.Initialize(XamarinInsights.ApiKey);
            GATracker.FinishedLaunching();
            AppsFlyerTracking.FinishedLaunching();
            GAdWordsTracker.FinishedLaunching();
            FacebookHandler.FinishedLaunching();
            NativeMessageHandlers.Register();
            uiContext = TaskScheduler.FromCurrentSynchronizationContext();
            networkAvailability = new NetworkAvailabilty();
            // The outcome of this request arrives in RegisteredForRemoteNotifications or in
            // FailedToRegisterForRemoteNotifications.
            application.RegisterForRemoteNotifications();

            Window = new UIWindow(UIScreen.MainScreen.Bounds);
            Window.RootViewController = UIStoryboard.FromName("Main", null).InstantiateInitialViewController();
            Window.MakeKeyAndVisible();
            // Only a dictionary value under the remote-notification launch key is handled. It is
            // passed on with fromFinishedLaunching set to true.
            if (launchOptions?[UIApplication.LaunchOptionsRemoteNotificationKey] is NSDictionary notification)
            {
                ProcessNotification(notification, true);
            }
            return true;
        }


        public override void OnResignActivation(UIApplication application)
        {
            // Pairs with the subscription in OnActivated, so the handler is not attached twice
            // when the app becomes active again.
            NetworkAvailabilty.OnNetworkAvailableChanged -= UpdateNetworkAvailability;
            // Invoked when the application is about to move from active to inactive state.
            // This can occur for certain types of temporary interruptions (such as an incoming phone call or SMS message) 
            // or when the user quits the application and it begins the transition to the background state.
            // Games should use this method to pause the game.
        }

        public override void DidEnterBackground(UIApplication application)
        {
            // Removing a handler that is already gone has no effect, so unsubscribing here and
            // also in OnResignActivation does no harm.
            NetworkAvailabilty.OnNetworkAvailableChanged -= UpdateNetworkAvailability;
            // Use this method to release shared resources, save user data, invalidate timers and store the application state.
            // If your application supports background execution this method is called instead of WillTerminate when the user quits.
            base.DidEnterBackground(application);
        }

        public override void WillEnterForeground(UIApplication application)
        {
            // Called as part of the transiton from background to active state.
            // Here you can undo many of the changes made on entering the background.
            UIApplication.SharedApplication.ApplicationIconBadgeNumber = 0;
            base.WillEnterForeground(application);
        }

        public override void ReceiveMemoryWarning(UIApplication application)
        {
            base.ReceiveMemoryWarning(application);
        }

        public void ShowSessionExpired(string logMessage, int loginType, Exception ex =null)
        {

        }

        public override async void OnActivated(UIApplication application)
        {
            NetworkAvailabilty.OnNetworkAvailableChanged += UpdateNetworkAvailability;
            AppsFlyerTracking.OnActive();
            // isStartup is set on the first pass, so UpdateTrophyData never runs on the first
            // activation.
            if (isStartup)
            {
                UpdateTrophyData();
            }
            else
            {
                isStartup = true;
                // Once the server has told the training-mode item, the front page takes it without leaving.
                new Model().getTrainingModeResult(() => NSNotificationCenter.DefaultCenter.PostNotificationName(BusinessInformation.HideTrainModeToUser, null));
            }
        }

        public override void WillTerminate(UIApplication application)
        {
            // Called when the application is about to terminate. Save data, if needed.
        }

        public override void RegisteredForRemoteNotifications(UIApplication application, NSData deviceToken)
        {
            // Hands the APNs token to Firebase Messaging, which needs it to deliver messages to
            // this device.
            Messaging.SharedInstance.ApnsToken = deviceToken;
        }

        public override void FailedToRegisterForRemoteNotifications(UIApplication application, NSError error)
        {

        }

        public override void ReceivedRemoteNotification(UIApplication application, NSDictionary userInfo)
        {
            // Firebase Messaging is told of the message first. Then a user-engagement event is
            // queued, and ProcessNotification runs with fromFinishedLaunching set to false.
            Messaging.SharedInstance.AppDidReceiveMessage(userInfo);

            // Generate custom event
            NSString eventTypeKey = new NSString("Event_type");
            NSString eventTypeValue = new NSString("Recieve_Notification");

            NSString typeKey = new NSString("MW_IxneLio_type");
            NSString typeValue = new NSString("Notification");
            // FromObjectsAndKeys pairs the two arrays by position, so Event_type maps to
            // Recieve_Notification and MW_IxneLio_type maps to Notification.
            object[] objects = { eventTypeValue, typeValue };
            NSObject[] keys = { eventTypeKey, typeKey };
            var dictionary = NSDictionary.FromObjectsAndKeys(objects, keys);
            // Send custom event
            AIAppEvent recieveNotification = new AIAppEvent(AIAppEvent.UserEngage, dictionary);
            EventManagerSingleton.Instance.Add(recieveNotification);

            ProcessNotification(userInfo, false);
        }

        private static void ProcessNotification(NSDictionary options, bool fromFinishedLaunching)
        {
            // Only notifications whose gcm.notification.clickAction value starts with license,
            // ignoring case, are acted on: they show the license message. All other notifications
            // are ignored. The null check comes first because calling ToString on a missing key's
            // null value would throw.
            if (options["gcm.notification.clickAction"] != null && options["gcm.notification.clickAction"].ToString().StartsWith("license", StringComparison.InvariantCultureIgnoreCase))
            {
                UserMessages.ShowMessage(Labels.LabelNotificationLicenseTitle, Labels.LabelNotificationLicenseText);
                return;
            }
        }

        private static void FirstTimeSetup()
        {
            // Only when no notification language is stored yet, the first entry of the user's
            // AppleLanguages preference is saved. FirstOrDefault gives null if that list is empty.
            if (string.IsNullOrEmpty(ActionValueHelper.NotificationLanguage))
            {
                ActionValueHelper.NotificationLanguage = NSUserDefaults.StandardUserDefaults.StringArrayForKey("AppleLanguages").FirstOrDefault();
            }

            if (ActionValueHelper.ReferrerUserId == Guid.Empty)
            {
                ActionValueHelper.ReferrerUserId = Guid.Empty;
            }
        }

        /// <summary>
        /// Created in FinishedLaunching. Activation subscribes to the static
        /// OnNetworkAvailableChanged event of its class.
        /// </summary>
        public static NetworkAvailabilty networkAvailability = null;
        private void UpdateNetworkAvailability(bool connection)
        {
            // Only a change to connected does anything. The open-app request then runs on a
            // thread-pool task so the caller is not held up, and any exception inside the task is
            // caught there and goes no further.
            if (connection)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await new WebApi_DbModelRepo().GetDeveloperProductsOpenApp(new DeveloperProductsOpenAppParameters()
                        {
                            UserId = model.UserId,
                            SessionId = model.GetSessionId()
                        });
                    }
                    catch (Exception e)
                    {
                        e.ToString();
                    }
                });
            }
        }

        private async void UpdateTrophyData()
        {
            // Awaits the trophy update from the model's cache handler, logs the processed count,
            // then saves to the keychain. Because the method is async void, OnActivated cannot
            // await it or catch its exceptions.
            int result = await ProgressHandler.GetTrophysAndUpdate(model.CacheHandler);

            InsightsLogHandler.WriteErrorToInsights($"Processed Trohys:{result}");
            TrophyHandler.SaveModelToKeyChain();
        }


    }
}
