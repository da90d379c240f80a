namespace IXTADOR.IxneLio.Shared
{
	public static class NamesOf
	{
		public static class AppStore
		{
			public const string PurchaseWCP = "PurchaseWCP";
		}
	}
}
