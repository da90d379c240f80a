namespace IXTADOR.IxneLio.iOS
{
	public static class NetworkExceptions
	{
		public const string EnormousServerError = "The server is not answering. Please try again later.";
	}
}
