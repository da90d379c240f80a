namespace IXTADOR.IxneLio.Shared.Business
{
	public static class BTIExperiment
	{
		/// <summary>
		/// The only country whose members may join events.
		/// </summary>
		public const string countryCode = "NL";
	}
}
