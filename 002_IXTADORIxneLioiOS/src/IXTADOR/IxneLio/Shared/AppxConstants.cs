namespace IXTADOR.IxneLio.Shared
{
	public static class AppxConstants
	{
		/// <summary>
		/// The device the spoken intros are tried out on.
		/// </summary>
		public const string debugDevice = "iPhone Simulator";

		public const string FCPurchaseUs = iOS.Constants.APPSTOREURL;
	}
}
