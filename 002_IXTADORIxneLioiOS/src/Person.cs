/*
 * The user's play settings. The constructor reads them from NSUserDefaults and Save writes the
 * same five keys back. CurrentProfile starts with Profile's defaults and is not stored, and
 * Profiles only ever contains it.
 */
using System.Collections.Generic;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The user, who always has a profile, and the level played at.</summary>
	public class Person
	{
		public Person ()
		{
			var defaults = NSUserDefaults.StandardUserDefaults;
			// A missing key reads as 0, so a level of 0 or below loads as 1 and a stored 3 loads
			// as 3.
			CurrentMemoryLevel = defaults.IntForKey ("CurrentMemoryLevel") > 0 ? (int)defaults.IntForKey ("CurrentMemoryLevel") : 1;
			// Missing keys give 0 for the integers and false for AgeGroupImages.
			HistoryDifficultyLevel = (int)defaults.IntForKey ("HistoryDifficultyLevel");
			AgeGroup = (int)defaults.IntForKey ("AgeGroup");
			HighestGameYear = (int)defaults.IntForKey ("HighestGameYear");
			AgeGroupImages = defaults.BoolForKey ("AgeGroupImages");
		}

		public Profile CurrentProfile { get; set; } = new Profile ();

		/// <summary>
		/// A new one-element array on every read.
		/// </summary>
		public IEnumerable<Profile> Profiles => new[] { CurrentProfile };

		public int HistoryDifficultyLevel { get; set; }

		public int HighestGameYear { get; set; }

		public int CurrentMemoryLevel { get; set; }

		/// <summary>
		/// Comes from CurrentProfile, not from NSUserDefaults, unlike CurrentMemoryLevel.
		/// </summary>
		public int HistoryMemoryLevel => CurrentProfile.HistoryMemoryLevel;

		/// <summary>The age group chosen in the quick chooser, and whether its pictures are shown.</summary>
		public int AgeGroup { get; set; }

		public bool AgeGroupImages { get; set; }

		/// <summary>
		/// Only Person's five fields are written. The profile's values are not saved.
		/// </summary>
		public void Save ()
		{
			// Save can store 0 or less, and the next load turns that value into 1.
			NSUserDefaults.StandardUserDefaults.SetInt (CurrentMemoryLevel, "CurrentMemoryLevel");
			NSUserDefaults.StandardUserDefaults.SetInt (HistoryDifficultyLevel, "HistoryDifficultyLevel");
			NSUserDefaults.StandardUserDefaults.SetInt (AgeGroup, "AgeGroup");
			NSUserDefaults.StandardUserDefaults.SetInt (HighestGameYear, "HighestGameYear");
			NSUserDefaults.StandardUserDefaults.SetBool (AgeGroupImages, "AgeGroupImages");
		}
	}

	public class Profile
	{
		/// <summary>
		/// Starts at 1 and is separate from Person.CurrentMemoryLevel.
		/// </summary>
		public int CurrentMemoryLevel { get; set; } = 1;

		public int HistoryMemoryLevel { get; set; }

		public int GameYear { get; set; }

		public bool IsWizardUnlocked { get; set; }
	}
}
