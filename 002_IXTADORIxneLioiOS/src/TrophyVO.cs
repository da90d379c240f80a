/*
 * Pairs a user id with a trophy outcome; a new instance holds None, the enum's zero value.
 */
namespace IXTADOR.IxneLio.iOS
{
	public class TrophyVO
	{
		public enum TrophyType
		{
			None,
			Lose,
			Draw,
			Win
		}

		public string UserId;

		public TrophyType Trophy;

		public TrophyVO ()
		{
		}

		public TrophyVO (string userId, int trophyType)
		{
		}

	}
}
