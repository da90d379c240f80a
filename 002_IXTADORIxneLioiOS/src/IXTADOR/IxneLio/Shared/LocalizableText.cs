/*
 * Named accessors for text shown in the UI. Every property except OFFLINE_ERROR is
 * expression-bodied and calls BusinessInformation.GetTranslationByLanguage with its key on every
 * read. Nothing is cached, so the text follows the language current at the moment of access.
 * Callers that store a result keep the old language's text.
 */
using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared
{
	public static class LocalizableText
	{
		/// <summary>
		/// A const, so it is never translated. Its value is compiled into every caller.
		/// </summary>
		public const string OFFLINE_ERROR = "You are currently offline!";
		/// <summary>
		/// These early properties spell their keys as literals, so a property can be renamed
		/// without changing the key it looks up.
		/// </summary>
		public static string TUTORIAL_NEXT => BusinessInformation.GetTranslationByLanguage ("TUTORIAL_NEXT");
		public static string GLOBALPOPUP_ACCEPT => BusinessInformation.GetTranslationByLanguage ("GLOBALPOPUP_ACCEPT");
		public static string GLOBALPOPUP_DECLINE => BusinessInformation.GetTranslationByLanguage ("GLOBALPOPUP_DECLINE");
		public static string MEDIAPICKER_NOACCESS_TITLE => BusinessInformation.GetTranslationByLanguage ("MEDIAPICKER_NOACCESS_TITLE");
		public static string MEDIAPICKER_NOACCESS => BusinessInformation.GetTranslationByLanguage ("MEDIAPICKER_NOACCESS");
		public static string MEDIAPICKER_NOCAMERA_TITLE => BusinessInformation.GetTranslationByLanguage ("MEDIAPICKER_NOCAMERA_TITLE");
		public static string MEDIAPICKER_NOCAMERA => BusinessInformation.GetTranslationByLanguage ("MEDIAPICKER_NOCAMERA");
		public static string GENERIC_CLOSE => BusinessInformation.GetTranslationByLanguage ("GENERIC_CLOSE");

		/// <summary>
		/// nameof makes the key the property's own name. Renaming one of these properties also
		/// changes the translation key it asks for.
		/// </summary>
		public static string GLOBALOPTIONS_POPUP_FEEDBACK => BusinessInformation.GetTranslationByLanguage (nameof (GLOBALOPTIONS_POPUP_FEEDBACK));
		public static string GLOBALOPTIONS_POPUP_REPORTBUG => BusinessInformation.GetTranslationByLanguage (nameof (GLOBALOPTIONS_POPUP_REPORTBUG));
		public static string ABOUTPAGE_NAVIGATIONBAR_TITLE => BusinessInformation.GetTranslationByLanguage (nameof (ABOUTPAGE_NAVIGATIONBAR_TITLE));
		public static string LEGAL_NAVIGATIONBAR_TITLE => BusinessInformation.GetTranslationByLanguage (nameof (LEGAL_NAVIGATIONBAR_TITLE));
	}
}
