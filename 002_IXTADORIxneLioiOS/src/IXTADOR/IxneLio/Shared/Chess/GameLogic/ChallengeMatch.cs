namespace IXTADOR.IxneLio.Shared.Chess.GameLogic
{
	/// <summary>
	/// A match of a challenge, played at the engine's level.
	/// </summary>
	public class ChallengeMatch
	{
		public int Level { get; set; }
	}
}
