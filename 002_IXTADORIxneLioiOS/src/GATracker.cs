/*
 * Wraps one Google Analytics tracker for the app. FinishedLaunching gets the tracker for
 * TrackingId and tags it with the app registration ID as client ID, a full sample rate and IP
 * anonymization, then logs the app-start screen. The other methods send screen views, transactions
 * and events through that same tracker. FinishedLaunching must therefore run first, and only after
 * SharedService.SetupSharedLibrary has created Storage.
 */
using System;
using UIKit;
using Foundation;
using Google.Analytics;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Services;

namespace IXTADOR.IxneLio.iOS
{
	public static class GATracker
	{
		public static readonly string TrackingId = "UA-XXXXXXXX-X";
		/// <summary>
		/// Null until FinishedLaunching assigns it, so any Register call made before launch setup
		/// throws a NullReferenceException.
		/// </summary>
		public static ITracker Tracker;

		public static void FinishedLaunching()
		{
			Tracker = Gai.SharedInstance.GetTracker(TrackingId);
			Tracker.Set(GaiConstants.ClientId, SharedService.Storage.AppRegistrationId);
			// The Google Analytics sample rate is a percentage, so "100" keeps every hit.
			Tracker.Set(GaiConstants.SampleRate, "100");
			Tracker.Set(GaiConstants.AnonymizeIp, "yes");
			RegisterViewDidAppear(GAViewNames.AppStart);
		}

		public static void RegisterViewDidAppear(string viewName)
		{
			// A ScreenName set on the tracker stays in place, so later hits also carry this screen
			// until another view name replaces it.
			Tracker.Set (GaiConstants.ScreenName, viewName);
			Tracker.Send(DictionaryBuilder.CreateScreenView().Build());
		}

		public static void RegisterPurchase(string transactionId, string affiliation, string revenue, string tax, string shipping, string currencyCode)
		{
			Tracker.Send(DictionaryBuilder.CreateTransaction(transactionId, affiliation, revenue, tax, shipping, currencyCode).Build());
		}

		public static void RegisterEvent(string category, string action, string label, int number = 0)
		{
			// The optional int value is widened to Int64, as the event builder requires.
			Tracker.Send(DictionaryBuilder.CreateEvent(category, action, label, (Int64) number).Build());
		}

		public static void SetDebugMode()
		{
			// DryRun keeps hits from being sent to Google Analytics. The one-second dispatch and
			// verbose logging make local checks quicker.
			Gai.SharedInstance.DryRun = true;
			Gai.SharedInstance.DispatchInterval = 1.0;
			Gai.SharedInstance.Logger.LogLevel = LogLevel.Verbose;

		}
	}
}
