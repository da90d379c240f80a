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

		public const string LoggedIn = "logged_in.png";
		public const string LoggedOut = "logged_out.png";
		public const string YellowAlert = "alert_yellow.png";

		public const string RessourcesDirectory = "Resources/";
		public const string BundlesDirecotry = "Sounds/";
		public const string SoundGood = "good.mp3";
		public const float SystemVolume = 1f;

		public const string LocalStorageFilePath = "/IxneLio.db3";
		public const int DBVersion = 1;

		public const string APPSTOREURL = "https://itunes.apple.com/app/idYOUR_APP_ID";
		public const string REGISTRATION_LASTPURCHASE = "REGISTRATION_LASTPURCHASE";
	}
}
