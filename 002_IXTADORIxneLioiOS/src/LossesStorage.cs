/*
 * Keeps a loss count and a stop flag as two user-defaults keys.
 */
using Foundation;
using UIKit;
using CoreGraphics;
using IXTADOR.IxneLio.Shared;
namespace IXTADOR.IxneLio.iOS
{
    /// <summary>
    /// Counts the games lost in a row in the user defaults, until the user asks to stop for good.
    /// </summary>
    public static class LossesStorage
    {
        /// <summary>
        /// Once this flag is true, addLoss stops incrementing. Nothing here ever sets the flag back
        /// to false.
        /// </summary>
        private static string key = "LossesStopCounting";
        static string countKey = "LossesCount";
        public static void stopCounting()
        {
            NSUserDefaults.StandardUserDefaults.SetBool(true, key);
        }

        public static void resetLosses()
        {           
            // Sets the count back to 0 whatever the stop flag holds.
            NSUserDefaults.StandardUserDefaults.SetInt(0, countKey);
        }

        public static void  addLoss(UIViewController vc, int months = 108)
        {
            // A missing count key reads as 0, so the first recorded loss stores 1.
            if (!NSUserDefaults.StandardUserDefaults.BoolForKey(key))
                NSUserDefaults.StandardUserDefaults.SetInt(NSUserDefaults.StandardUserDefaults.IntForKey(countKey) + 1, countKey);
        }
    }
}
