namespace IXTADOR.IxneLio.iOS
{
	public static class StatisticsDictionary
	{
		/// <summary>
		/// The address of the profile last shared.
		/// </summary>
		public static string userServices;
	}
}
