using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The user, who always has a profile, and the level played at.</summary>
	public class Person
	{
		public Person ()
		{
			var defaults = NSUserDefaults.StandardUserDefaults;
			CurrentMemoryLevel = defaults.IntForKey ("CurrentMemoryLevel") > 0 ? (int)defaults.IntForKey ("CurrentMemoryLevel") : 1;
			HistoryDifficultyLevel = (int)defaults.IntForKey ("HistoryDifficultyLevel");
		}

		public Profile CurrentProfile { get; set; } = new Profile ();

		public IEnumerable<Profile> Profiles => new[] { CurrentProfile };

		public int HistoryDifficultyLevel { get; set; }

		public int HighestGameYear => Profiles.Max (p => p.GameYear);

		public int CurrentMemoryLevel { get; set; }

		public void Save ()
		{
			NSUserDefaults.StandardUserDefaults.SetInt (CurrentMemoryLevel, "CurrentMemoryLevel");
			NSUserDefaults.StandardUserDefaults.SetInt (HistoryDifficultyLevel, "HistoryDifficultyLevel");
		}
	}

	public class Profile
	{
		public int CurrentMemoryLevel { get; set; } = 1;

		public int HistoryMemoryLevel { get; set; }

		public int GameYear { get; set; }

		public bool IsWizardUnlocked { get; set; }
	}
}
