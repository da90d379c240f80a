namespace IXTADOR.IxneLio.Shared.Models
{
	public class Country
	{
		public string CountryName { get; set; }

		/// <summary>
		/// Language and country code, such as "nl-NL".
		/// </summary>
		public string EasElo { get; set; }
	}
}
