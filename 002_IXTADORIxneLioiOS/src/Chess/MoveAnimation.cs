/*
 * Read-only pair of a move code and a score, constructible only inside this assembly.
 */
namespace Chess
{
	public class MoveAnimation
	{
		internal MoveAnimation(int move, int score)
		{
			Move = move;
			Score = score;
		}

		public int Move { get; }

		public int Score { get; }
	}
}
