namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	/// <summary>
	/// Asks for the overall highscore list: the account's number and its session.
	/// </summary>
	public class HighscoreList
	{
		public int Id { get; set; }

		public string SessionValue { get; set; }
	}
}
