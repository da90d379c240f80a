namespace Chess
{
	/// <summary>
	/// Piece codes: the kind in bits 1 to 3 and the colour in bit 0, so a white pawn is 2 and a
	/// black pawn 3. Side values (White, Black) equal the colour bit of their pieces.
	/// </summary>
	public static class Pieces
	{
		public const int None = 0;

		public const int White = 0;
		public const int Black = 1;
		public const int ColorMask = 1;
		public const int TypeMask = 14;

		public const int Pawn = 2;
		public const int Knight = 4;
		public const int Bishop = 6;
		public const int Rook = 8;
		public const int Queen = 10;
		public const int King = 12;
	}
}
