namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	/// <summary>
	/// A player on the overall highscore list; Rank is the place in it, from 1.
	/// </summary>
	public class HighscoreUser
	{
		public string Rank { get; set; }

		public string Name { get; set; }

		public int Points { get; set; }

		public string Country { get; set; }
	}
}
