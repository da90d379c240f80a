namespace IXTADOR.IxneLio.iOS
{
	public class TranslationUtils
	{
		/// <summary>
		/// The server's message put into the category's translated sentence ("{0}" marks its place).
		/// </summary>
		public string mapServerMsg (string category, string message)
		{
			return string.Format (category, BusinessInformation.GetTranslationByLanguage (message));
		}
	}
}
