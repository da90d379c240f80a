/*
 * Short-named helper that passes a key to BusinessInformation.GetTranslationByLanguage.
 */
namespace IXTADOR.IxneLio.iOS
{
	public static class Helper
	{
		public static string loc(string key) => BusinessInformation.GetTranslationByLanguage(key);
	}
}
