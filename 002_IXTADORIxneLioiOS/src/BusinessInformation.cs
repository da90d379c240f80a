using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	public static class BusinessInformation
	{
		public const string ShowTrainModeToUser = "ShowTrainModeToUser";
		public const string HideTrainModeToUser = "HideTrainModeToUser";

		public const string colorButtonOfferDraw = "colorButtonOfferDraw";
		public const string colorButtonChangeBackground = "colorButtonChangeBackground";
		public const string colorButtonResign = "colorButtonResign";
		public const string colorButtonExport = "colorButtonExport";
		public const string colorButtonWin = "colorButtonWin";
		public const string colorButtonDraw = "colorButtonDraw";
		public const string colorButtonLose = "colorButtonLose";
		public const string BoardPattern = "ASK_BOARD_PATTERN";
		public const string HighBannerKey = "HighBanner";
		public const string BannerKey = "Banner";
		public const string Crowns = "Crowns";

		public const string LanguageKey = "Language";
		public const string LanguageChanged = LanguageKey + "Changed";
		const string DefaultLanguage = "en";

		static Dictionary<string, Dictionary<string, string>> translations;

		static Dictionary<string, Dictionary<string, string>> Translations => translations ?? (translations = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>> (File.ReadAllText (NSBundle.MainBundle.PathForResource ("Translations", "json"))));

		/// <summary>
		/// The short names of the languages the app has texts in.
		/// </summary>
		public static IEnumerable<string> Languages => Translations.Keys;

		public static bool IPAD => Utils.IPad;

		public static string Language {
			get { return NSUserDefaults.StandardUserDefaults.StringForKey (LanguageKey) ?? DefaultLanguage; }
			set { NSUserDefaults.StandardUserDefaults.SetString (value, LanguageKey); }
		}

		/// <summary>
		/// Looks the key up in the current language, then in the default one; an unknown key is shown as it is.
		/// </summary>
		public static string GetTranslationByLanguage (string key)
		{
			foreach (var language in new[] { Language, DefaultLanguage }) {
				if (Translations.TryGetValue (language, out var texts) && texts.TryGetValue (key, out var text))
					return text;
			}
			return key;
		}

		/// <summary>
		/// True once the local database has logged the patch of the data version this app expects.
		/// </summary>
		public static bool PatchHasBeenLogged ()
		{
			return Utility.isLocalStorageFileAvailable () && LocalDataManager.DBconn.Table<Patch> ().Any (p => p.Version == Constants.DBVersion);
		}
	}
}
