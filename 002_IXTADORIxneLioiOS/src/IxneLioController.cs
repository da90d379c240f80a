namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// State the app's screens share: the list the social hub opens on, and whether a screen waits for the connection.
	/// </summary>
	public static class IxneLioController
	{
		public enum WaitingConnection { Offline, Online }

		public static UserConnectionsTableType UserConnectionsTableType { get; set; } = UserConnectionsTableType.Followers;

		public static bool IsWaitingConnection { get; set; }
	}
}
