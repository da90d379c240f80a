namespace IXTADOR.IxneLio.iOS
{
	public static class GameStrings
	{
		public static string Get(string key) => BusinessInformation.GetTranslationByLanguage(key);
	}
}
