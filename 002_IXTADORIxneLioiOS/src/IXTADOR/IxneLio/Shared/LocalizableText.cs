namespace IXTADOR.IxneLio.Shared
{
	public static class LocalizableText
	{
		public const string OFFLINE_ERROR = "You are currently offline!";
	}
}
