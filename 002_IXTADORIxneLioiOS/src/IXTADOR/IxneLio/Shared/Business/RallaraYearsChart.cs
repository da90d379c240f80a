using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Foundation;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>A Rallara year: Rallara's age in months and the memory level played at that age, with what its page shows.</summary>
	public class RallaraYearVO
	{
		public int Age { get; set; }

		public int CurrentMemoryLevel { get; set; }

		public string LabelText1 { get; set; }

		public string LabelText2 { get; set; }

		public string LabelText3 { get; set; }

		public string TrophyImageName { get; set; }

		public bool IsDifficultyButtonsHidden { get; set; }

		public bool IsUpgradeButtonDisplay { get; set; }
	}

	/// <summary>The Rallara years of the app's data file, youngest first.</summary>
	public class RallaraYearsChart
	{
		List<RallaraYearVO> years;

		public static RallaraYearsChart Instance { get; } = new RallaraYearsChart ();

		public List<RallaraYearVO> GetCollection () => years ?? (years = JsonSerializer.Deserialize<List<RallaraYearVO>> (File.ReadAllText (NSBundle.MainBundle.PathForResource ("RallaraYears", "json"))));
	}
}
