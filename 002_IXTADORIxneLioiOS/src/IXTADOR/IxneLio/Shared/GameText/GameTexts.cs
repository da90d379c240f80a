/*
 * One shared instance loads GameTexts.json from the app bundle into a string dictionary. Every
 * text property then looks up the key that matches its own name. The properties hold no state of
 * their own, so adding a text takes only a new property and a JSON entry of the same name.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Foundation;

namespace IXTADOR.IxneLio.Shared.GameText
{
	/// <summary>
	/// The app's texts, read from GameTexts.json; a text it lacks is shown by its name.
	/// </summary>
	public class GameTexts
	{
		public static GameTexts Instance { get; } = new GameTexts ();

		/// <summary>
		/// The file is read once, when Instance is created. A missing or malformed file throws
		/// then, which fails the type's initialisation and every later use of GameTexts.
		/// </summary>
		readonly Dictionary<string, string> texts = JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (NSBundle.MainBundle.PathForResource ("GameTexts", "json")));

		/// <summary>
		/// CallerMemberName supplies the property's name, so Text_OK looks up the key "Text_OK".
		/// Renaming a property changes the key it reads, and the old name would then show on
		/// screen.
		/// </summary>
		string Get ([CallerMemberName] string name = null) => texts.TryGetValue (name, out var text) ? text : name;

		public string Text_OK => Get ();
		public string Text_UnlockPopup_FullUnlocked_Title => Get ();
		public string Text_UnlockPopup_FullUnlocked_Description => Get ();
		public string Description_PriceTest => Get ();
		public string Title_ClubPresident => Get ();
		public string PlayThatWorksForYou_UnlockScreen => Get ();
		public string Text_ApplyNowLower => Get ();
		public string Text_Purchases_1 => Get ();
		public string Text_Purchases_2 => Get ();
		public string Text_UpgradeForde99AYearPlanTerms => Get ();
		public string Text_Close => Get ();
		public string Text_LogIn => Get ();
		public string Text_OrLogInWith => Get ();
		public string Text_EmailUsernameTextLong => Get ();
		public string Text_PasswordLowerCaseTextLong => Get ();
		public string Text_CreateNewAccount => Get ();
		public string Text_ForgotYourPassword => Get ();
		public string Text_FacebookLogin => Get ();
		public string Text_FacebookLoginCancelled => Get ();
		public string Text_TwitterLoginOptions => Get ();
		public string Text_HowToLoginWithTwitter => Get ();
		public string Text_FreshProfile => Get ();
		public string Text_ExistingAccount => Get ();
		public string LoginError_GenericPopupTitle => Get ();
		public string LoginError_UnknownUser => Get ();
		public string LoginError_WrongPassword => Get ();
		public string SettingsWarning_ReservedNickname_Title => Get ();
		public string SettingsWarning_ReservedNickname_Description => Get ();
		public string SettingsWarning_ReservedName_Description => Get ();
		public string Plugin_SignUp_No_Success_Title => Get ();
		public string Plugin_SignUp_No_Success_Description => Get ();
		public string Description_ResetPasswordNotAvailable_iOS => Get ();
		public string Profile_Twitter_ScreenTitle => Get ();
		public string Mode_Training => Get ();
		public string Button_Upgrade => Get ();
	}
}
