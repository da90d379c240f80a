using System.Collections.Generic;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	public class LocalStorageFile
	{
		public List<LocalEvent> Events = new List<LocalEvent> ();

		/// <summary>The pattern behind the board, 1 to 27; 0 for none.</summary>
		public int BoardPattern {
			get { return (int)NSUserDefaults.StandardUserDefaults.IntForKey ("BoardPattern"); }
			set { NSUserDefaults.StandardUserDefaults.SetInt (value, "BoardPattern"); }
		}

		public int Mana => (int)NSUserDefaults.StandardUserDefaults.IntForKey ("Mana");

		public int points => Model.Instance.ProgressPoints;

		public int numberOfCrowns;

		public int years;

		public bool Muted;
	}
}
