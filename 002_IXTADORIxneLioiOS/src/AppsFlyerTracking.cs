/*
 * Connects the app lifecycle to the AppsFlyer SDK. FinishedLaunching sets the dev key, the Apple
 * app id and a delegate on the shared tracker, OnActive reports each launch, and TrackPurchase
 * sends a purchase event. The keys are set only in FinishedLaunching, so the other two calls
 * depend on it having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppsFlyerXamarinBinding;
using Foundation;
using IXTADOR.IxneLio.Shared;

namespace IXTADOR.IxneLio.iOS
{
    public static class AppsFlyerTracking
    {
        static AppsFlyerTracker tracker = null;
        class AppsFlyerConversionDataDelegate : AppsFlyerTrackerDelegate
        {

            public AppsFlyerConversionDataDelegate()
            {
            }

            /// <summary>
            /// Attribution data from an app open is handed to AppsFlyer.HandleOpenURL; the failure
            /// and conversion callbacks below take no action.
            /// </summary>
            public override void OnAppOpenAttribution(NSDictionary attributionData)
            {
                AppsFlyer.HandleOpenURL(attributionData);
            }

            public override void OnAppOpenAttributionFailure(NSError error)
            {
            }

            public override void OnConversionDataReceived(NSDictionary installData)
            {
            }

            public override void OnConversionDataRequestFailure(NSError error)
            {
            }
        }

        public static void FinishedLaunching()
        {
            tracker = AppsFlyerTracker.SharedTracker;
            tracker.AppsFlyerDevKey = Apikeys.appsFlyerDevKey;
            tracker.AppleAppId = Apikeys.appsFlyerAppleAppId;
            tracker.Delegate = new AppsFlyerConversionDataDelegate();
        }

        public static void OnActive() => AppsFlyer.TrackAppLaunch();
        /// <summary>
        /// Sends one "purchase" event whose PurchaseItems array holds a single item dictionary. Its
        /// ContentId is read from the last purchase stored in user defaults rather than passed in,
        /// so it reflects whatever was stored there most recently.
        /// </summary>
        public static void TrackPurchase(string contentType, string currency, int price)
        {
            var purchases = new List<object>();
            purchases.Add(new NSDictionary("ContentType", contentType,
                                  "ContentId", Helpers.UserDefaults.GetString(Constants.REGISTRATION_LASTPURCHASE),
                       "Currency", currency,
                                  "Price", price));

            var purchaseInfo = new NSDictionary("PurchaseItems", purchases.ToArray());
            AppsFlyer.TrackEvent("purchase", purchaseInfo);
        }
    }
}
