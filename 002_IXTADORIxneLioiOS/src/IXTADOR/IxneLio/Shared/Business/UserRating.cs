using System;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// A rating: with the games up to it, and in Ratings the number of players rated lower.
	/// </summary>
	public class UserRating
	{
		public int Rating { get; set; }

		public int GamesPlayed { get; set; }

		public int GamesWon { get; set; }

		public int Ratings { get; set; }

		public DateTime Date { get; set; }
	}
}
