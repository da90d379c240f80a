/*
 * Holds the process entry point, which hands control to UIKit with the class registered as
 * AppDelegate, plus static shortcuts to that delegate and to app-wide state.
 */
using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class Application
    {
        public static AppDelegate AppDelegate => (AppDelegate)UIApplication.SharedApplication.Delegate;

        public static UIViewController CurrentController { get; set; }

        public static bool TrainingPurchased { get; set; }

        // This is the main entry point of the application.
        static void Main(string[] args)
        {
            // if you want to use a different Application Delegate class from "AppDelegate"
            // you can specify it here.
            UIApplication.Main(args, null, "AppDelegate");
        }
    }
}
