using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared
{
	public static class LocalizableText
	{
		public const string OFFLINE_ERROR = "You are currently offline!";

		public static string GLOBALOPTIONS_POPUP_FEEDBACK => BusinessInformation.GetTranslationByLanguage (nameof (GLOBALOPTIONS_POPUP_FEEDBACK));
		public static string GLOBALOPTIONS_POPUP_REPORTBUG => BusinessInformation.GetTranslationByLanguage (nameof (GLOBALOPTIONS_POPUP_REPORTBUG));
		public static string ABOUTPAGE_NAVIGATIONBAR_TITLE => BusinessInformation.GetTranslationByLanguage (nameof (ABOUTPAGE_NAVIGATIONBAR_TITLE));
		public static string LEGAL_NAVIGATIONBAR_TITLE => BusinessInformation.GetTranslationByLanguage (nameof (LEGAL_NAVIGATIONBAR_TITLE));
	}
}
