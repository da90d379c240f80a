/*
 * Looks up a translated text by key, with an HTML-encoded variant for use in markup.
 */
namespace IXTADOR.IxneLio.iOS
{
	public static class GameStrings
	{
		public static string Get(string key) => BusinessInformation.GetTranslationByLanguage(key);

		public static string GetCleaned(string key) => System.Net.WebUtility.HtmlEncode(Get(key));
	}
}
