using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using IXTADOR.IxneLio.Shared.ViewModels;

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

		/// <summary>
		/// The account's number and session, as the highscore lists are asked for.
		/// </summary>
		public int Id => UserIdentity.Instance.GetIdentifier ();

		public string SessionValue => LocalDataManager.UserInMemory.SessionToken;

		/// <summary>
		/// The event going on now, 0 if none; the weekend event (0) has no list of its own.
		/// </summary>
		public int EventId => Events.FirstOrDefault (e => e.Id != 0 && e.Start <= DateTime.UtcNow && DateTime.UtcNow <= e.End)?.Id ?? 0;

		public string VerificationToken => SessionValue;
	}
}
