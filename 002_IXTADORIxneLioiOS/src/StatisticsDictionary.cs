namespace IXTADOR.IxneLio.iOS
{
	public static class StatisticsDictionary
	{
		/// <summary>
		/// The address of the profile last shared.
		/// </summary>
		public static string userServices;

		/// <summary>
		/// The profile shown last.
		/// </summary>
		public static UIKit.UIViewController statVC;
	}
}
