namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	/// <summary>
	/// A player on the level highscores: the points of all games, the highest level played and the profile picture's name.
	/// </summary>
	public class HighscoreLevelTopScore
	{
		public string Name { get; set; }

		public int Points { get; set; }

		public int Level { get; set; }

		public string Media { get; set; }
	}
}
