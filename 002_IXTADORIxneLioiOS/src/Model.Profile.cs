using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The profile form's choices, each one a name to show.
	/// </summary>
	public partial class Model
	{
		public class Choice
		{
			public string Name { get; set; } = "";

			public string CountryCode { get; set; } = "";
		}

		public Choice SelectedMonth { get; private set; } = new Choice ();

		public Choice SelectedCountry { get; private set; } = new Choice ();

		public Choice SelectedGender { get; private set; } = new Choice ();

		public Choice SelectedPrivacy { get; private set; } = new Choice ();

		static readonly string[] Genders = { "M", "Male", "F", "Female" };

		/// <summary>
		/// Turns the server's codes into the chosen country (by the code after the dash of Countries' EasElo), month name, gender and privacy.
		/// </summary>
		public Task LoadInformations (string countryCode, int birthMonth, string genderId, bool showProfile)
		{
			var country = Countries.FirstOrDefault (c => countryCode != null && c.EasElo.EndsWith ("-" + countryCode));
			SelectedCountry = new Choice { Name = country?.CountryName ?? "", CountryCode = country == null ? "" : countryCode };
			SelectedMonth = new Choice { Name = birthMonth < 1 || birthMonth > 12 ? "" : CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName (birthMonth) };
			var gender = System.Array.IndexOf (Genders, genderId);
			SelectedGender = new Choice { Name = gender < 0 ? "" : Genders[gender + 1] };
			SelectedPrivacy = new Choice { Name = showProfile ? "Public" : "Private" };
			return Task.CompletedTask;
		}
	}
}
