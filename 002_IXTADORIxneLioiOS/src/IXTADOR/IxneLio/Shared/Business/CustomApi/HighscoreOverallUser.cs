namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	/// <summary>
	/// A player on a highscore list as the server sends it; Rank is the place in the list, from 1.
	/// </summary>
	public class HighscoreOverallUser
	{
		public string Rank { get; set; }

		public string Name { get; set; }

		public int Points { get; set; }

		public string Country { get; set; }
	}
}
