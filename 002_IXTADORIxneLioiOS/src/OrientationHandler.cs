namespace IXTADOR.IxneLio.iOS
{
	public static class OrientationHandler
	{
		/// <summary>
		/// Whether the screens may turn with the device.
		/// </summary>
		public static bool ChangeOrientations = true;
	}
}
