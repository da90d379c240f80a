namespace IXTADOR.IxneLio.iOS
{
	public static class Helper
	{
		/// <summary>The text of key in the user's language.</summary>
		public static string loc (string key) => BusinessInformation.GetTranslationByLanguage (key);
	}
}
