namespace IXTADOR.IxneLio.Shared
{
	public static class IxneLioShared
	{
		/// <summary>
		/// What a share is about, as the share events name it.
		/// </summary>
		public enum ShareAction { Achievement }
	}

	/// <summary>
	/// Values the app keeps for the user on this device.
	/// </summary>
	public static class LocalData
	{
		/// <summary>
		/// Pleasure points paid once for sharing an achievement on Twitter.
		/// </summary>
		public static int AchievementReward { get; set; }
	}
}
