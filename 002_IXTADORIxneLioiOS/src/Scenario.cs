namespace IXTADOR.IxneLio.iOS
{
	/// <summary>A player rank the user has not reached yet; None when there is none to try.</summary>
	public enum UnownedPlayerRank
	{
		None = -1
	}

	/// <summary>How the engine plays for each player rank the user has not reached.</summary>
	public static class Scenario
	{
		public class PlayerRank
		{
			/// <summary>Lines the engine follows besides its best one.</summary>
			public int BranchCount;
		}

		public static readonly PlayerRank[] UnownedPlayerRanks = new PlayerRank[0];
	}
}
