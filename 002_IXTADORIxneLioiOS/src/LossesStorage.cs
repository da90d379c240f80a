using Foundation;
using UIKit;
using CoreGraphics;
using IXTADOR.IxneLio.Shared;
namespace IXTADOR.IxneLio.iOS
{
    public static class LossesStorage
    {
        private static string key = null;
        static string countKey;
        public static void stopCounting()
        {

        }

        public static void resetLosses()
        {           
        }

        public static void  addLoss(UIViewController vc, int months = 108)
        {

        }
    }
}
