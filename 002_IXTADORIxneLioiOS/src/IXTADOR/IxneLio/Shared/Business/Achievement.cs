using System;
using System.Collections.Generic;
using System.Linq;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// One badge of a player: its texts and image, the player's progress ("n/m") and when it was earned.
	/// </summary>
	public class Achievement
	{
		public string Title { get; set; }

		public string Description { get; set; }

		public string ImageUrl { get; set; }

		public string ProgressDescription { get; set; }

		public bool Completed { get; set; }

		public DateTime? BadgeEarned { get; set; }

		public string ShareText { get; set; }

		public string ShareImageURL { get; set; }

		public string ShareMessage { get; set; }

		public string ShareMessageButtonText { get; set; }

		public bool ShowBanner { get; set; }
	}

	/// <summary>
	/// The server's answer with a player's achievements; ErrorText tells why there are none.
	/// </summary>
	public class AchievementsResult
	{
		public RequestResultStatus Status { get; set; }

		public string ErrorText { get; set; }

		public List<Achievement> Achievements { get; set; }

		public List<Achievement> Items => Achievements;

		public static List<Achievement> GetAchievementsFromList (IEnumerable<Achievement> achievements) => achievements?.ToList () ?? new List<Achievement> ();
	}
}
