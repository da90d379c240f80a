namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// Whether the app is without a network, as the reachability and the last answers from the server tell.
	/// </summary>
	public static class Context
	{
		public static bool IsOffline { get; private set; }

		public static void MakeOffline (bool offline)
		{
			IsOffline = offline;
		}
	}
}
