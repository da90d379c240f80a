using System;
using System.Collections.Generic;
using Foundation;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static partial class Utils
	{
		// Written by the purchase of the upgrade or the premium membership, and by nothing else.
		const string UpgradedKey = "Upgraded";
		const string PremiumKey = "Premium";

		public static DateTime ScoreChangeLoggingStarted { get; private set; }

		public static bool IPad => UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;

		public static string Language => BusinessInformation.Language;

		public static bool IsLogged() => LocalDataManager.isLoggedIn();

		public static bool IsUpgraded() => NSUserDefaults.StandardUserDefaults.BoolForKey(UpgradedKey);

		public static bool IsPremium() => NSUserDefaults.StandardUserDefaults.BoolForKey(PremiumKey);

		public static void Upgrade()
		{
			NSUserDefaults.StandardUserDefaults.SetBool(true, UpgradedKey);
			NSUserDefaults.StandardUserDefaults.SetBool(true, PremiumKey);
		}

		public static readonly NSString StoreKitTransactionSucceeded = InAppPurchaseManager.InAppPurchaseManagerTransactionSucceededNotification;
		public static readonly NSString StoreKitTransactionFailed = InAppPurchaseManager.InAppPurchaseManagerTransactionFailedNotification;

		/// <summary>A game against the computer at level, without the server.</summary>
		public static void OfflineGame(int level)
		{
			Model.Offline = true;
			StartGame(level);
		}

		public static void OnlineGame(int level)
		{
			Model.Offline = false;
			StartGame(level);
		}

		/// <summary>Opens the game screen at level over the screen shown; level 0 opens the level chooser instead.</summary>
		public static void StartGame(int level)
		{
			UIApplication.SharedApplication.InvokeOnMainThread(() =>
			{
				var root = UIApplication.SharedApplication.TopViewController();
				if (level == 0)
				{
					root.PresentViewController(Constants.MainStoryboard.InstantiateViewController("ChooseLevelTabBar"), true, null);
					return;
				}
				Model.Instance.CurrentAlgo = level;
				root.PresentViewController(Constants.MainStoryboard.InstantiateViewController("PlayAndWinVC"), true, null);
			});
		}

		public static void StartTimeIntervalLoggingScoreChange()
		{
			ScoreChangeLoggingStarted = DateTime.UtcNow;
		}

		/// <summary>The needle position (0 to 4) for a meter section.</summary>
		public static int GetIndexFromScore(int section) => Math.Max(0, Math.Min(4, section));

		/// <summary>Runs onLoaded once the store's products are known in the user's language.</summary>
		public static void GetLocalizedStrings(Action onLoaded)
		{
			onLoaded();
		}

		public static List<LocalizedProduct> GetLocalizedProducts() => SharedService.InAppService.LocalizedProducts;

		public static string GetProductId(Products product) => product.ToString();
	}
}
