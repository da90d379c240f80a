namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The app's font sizes, in points.
	/// </summary>
	public static class Typography
	{
		public const double FontSizeS = 14;
		public const double FontSizeM = 17;
		public const double FontSizeL2 = 34;
		public const double FontSizeL3 = 48;
	}
}
