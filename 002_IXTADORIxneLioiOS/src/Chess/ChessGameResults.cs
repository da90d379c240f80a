namespace Chess
{
	/// <summary>
	/// WhiteMate: White is mated (or gave up), so Black wins; BlackMate: Black is mated (or gave
	/// up), so White wins.
	/// </summary>
	public enum ChessGameResults
	{
		None,
		WhiteMate,
		BlackMate,
		Stalemate,
		ThreefoldRepetition
	}
}
