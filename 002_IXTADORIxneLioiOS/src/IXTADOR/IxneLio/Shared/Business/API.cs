namespace IXTADOR.IxneLio.Shared.Business
{
	public static class API
	{
		/// <summary>
		/// True while the app works against the backup server.
		/// </summary>
		public static bool Backup { get; set; }
	}
}
