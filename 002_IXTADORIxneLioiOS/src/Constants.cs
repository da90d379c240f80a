using System;
using IXTADOR.IxneLio.Shared.GameLogic.Business.Standard;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class Constants
	{
		public static bool loggedIn;

		public const string ChallengeSegue = "ChallengeSegue";
		public const string InformationSegue = "InformationSegue";
		public const string TrainingSegue = "TrainingSegue";
		public const string HighscoreSegue = "HighscoreSegue";
		public const string SettingsSegue = "SettingsSegue";
		public const string ShopSegue = "ShopSegue";
		public const string SignInSegue = "SignInSegue";

		public const string EventOptionsVC = "EventOptionsVC";

		public static UIStoryboard MainStoryboard => UIStoryboard.FromName ("Main", null);

		public const string DefaultOwnedBoard = "IXTADOR.IxneLio.iAP.BrilliantGreenBoard";
		public const string DarkVigilantPurpleBoard = "IXTADOR.IxneLio.iAP.DarkVigilantPurpleBoard";
		public const string DefaultOwnedPieces = "IXTADOR.IxneLio.iAP.SimpleBlackPieces";
		public const string Trending = "IXTADOR.IxneLio.iAP.XArrowPieces";
		public const float ManaIconScale = 0.5f;

		public const string LoggedIn = "logged_in.png";
		public const string LoggedOut = "logged_out.png";
		public const string YellowAlert = "alert_yellow.png";

		public const string RessourcesDirectory = "Resources/";
		public const string MediumDeviceResource = "Medium";
		public const string LargeDeviceResource = "Large";
		public const string RewardCrown1 = "reward_crown_1.wav";
		public const string RewardCrown2 = "reward_crown_2.wav";
		public const string RewardCrown3 = "reward_crown_3.wav";
		public const string EmptyCrown = "Images/crown_empty.png";
		public static UIColor COLOR_TEXT_LIGHTER_BLUE => UIColor.FromRGB (90, 150, 198);
		public static UIColor COLOR_TEXT_DARK_BLUE => UIColor.FromRGB (28, 56, 96);

		public static UIFont HelveticaNeueCondMedium (nfloat size) => UIFont.FromName ("HelveticaNeue-CondensedMedium", size);
		public const string BundlesDirecotry = "Sounds/";
		public const string SoundGood = "good.mp3";
		public const float SystemVolume = 1f;

		public const string LocalStorageFilePath = "/IxneLio.db3";
		public const int DBVersion = 1;

		public const int White = Chess.Pieces.White;

		public const string ManaChangedNotification = "ManaChanged";
		public const string ConnectionChangedNotification = "ConnectionChanged";

		/// <summary>Mana an undo with a hint costs.</summary>
		public const int UndoCost = 50;

		public const int BannerHeight = 120;
		public static UIColor DarkBackground => UIColor.FromRGB (28, 28, 30);
		public static UIColor NavbarTextColor => UIColor.White;
		public static UIColor SeparatorColor => UIColor.FromRGB (199, 199, 204);
		public static UIColor COLOR_BACKGROUND_BLUE => UIColor.FromRGB (22, 42, 74);
		public static UIColor COLOR_TEXT_LIGHT_BLUE => UIColor.FromRGB (120, 180, 240);

		public static readonly Foundation.NSString NOTIFICATION_BELL_COUNT_CHANGED = new Foundation.NSString ("BellCountChanged");
		public static UIColor COLOR_ORANGE => UIColor.FromRGB (243, 156, 18);

		public const string APPSTOREURL = "https://itunes.apple.com/app/idYOUR_APP_ID";
		public const string REGISTRATION_LASTPURCHASE = "REGISTRATION_LASTPURCHASE";
		public const string REGISTRATION_ROUNDSPLAYED = "REGISTRATION_ROUNDSPLAYED";
		public const string REGISTRATION_DISPLAYEDRATEPOPUP = "REGISTRATION_DISPLAYEDRATEPOPUP";
		public const string TERMS_URL = "https://www.website.example/terms";
		public const string PRIVACY_URL = "https://www.website.example/privacy";
		public static UIFont HelveticaNeueCondMedium (float size) => UIFont.FromName ("HelveticaNeue-CondensedMedium", size);
		public static UIFont IxnelioSymbolsOther (float size) => UIFont.FromName ("IxnelioSymbolsOther", size);

		public const string LAST_UPLOADED_IMAGE_QUALITY = "LAST_UPLOADED_IMAGE_QUALITY";

		/// <summary>The 27 board patterns; pattern n is item n - 1.</summary>
		public static ChessBackgrounds getChessBackgrounds ()
		{
			var backgrounds = new ChessBackgrounds ();
			for (int i = 1; i <= 27; i++)
				backgrounds.Add (new ChessBackground { ImageName = "Backgrounds/pattern" + i });
			return backgrounds;
		}

		public const string navig8ToMonthSel = "Months";
		public const string segControls = "segControls";
	}
}
