namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	/// <summary>
	/// Asks for an event's highscore list, with the session as the token.
	/// </summary>
	public class HighscoreEvent
	{
		public int EventId { get; set; }

		public string VerificationToken { get; set; }
	}
}
