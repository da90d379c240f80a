namespace Chess
{
	/// <summary>
	/// One line of the engine's analysis: a move for the side to move, its score in centipawns
	/// from that side's point of view, the search depth and the key of the engine request.
	/// </summary>
	public class HintMove
	{
		public HintMove(int move, int score, int depth, int key)
		{
			Move = move;
			Score = score;
			Depth = depth;
			Key = key;
		}

		public int Move { get; }

		public int Score { get; }

		public int Depth { get; }

		public int Key { get; }
	}
}
