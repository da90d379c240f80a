namespace Chess
{
	/// <summary>
	/// A move is an int: destination square (0 = a1 ... 63 = h8) in bits 0 to 5, origin square in
	/// bits 6 to 11, promotion kind (piece type / 2, so 2 = knight ... 5 = queen) in bits 12 to 14
	/// and capture flags in bits 16 to 18. 0 is no move.
	/// </summary>
	public static class Move
	{
		/// <summary>The captured piece is worth less than the capturing one.</summary>
		public const int LowCapture = 1 << 16;
		/// <summary>The captured piece is worth as much as or more than the capturing one.</summary>
		public const int HighCapture = 1 << 17;
		/// <summary>The captured piece is not a pawn.</summary>
		public const int NonPawnCapture = 1 << 18;
		public const int Captures = LowCapture | HighCapture | NonPawnCapture;

		static readonly int[] values = { 0, 1, 3, 3, 5, 9, 100 };

		public static int Make(int from, int to, int promotion = Pieces.None)
		{
			return to | from << 6 | (promotion & Pieces.TypeMask) << 11;
		}

		public static int GetTo(int move)
		{
			return move & 0x3f;
		}

		public static int GetFrom(int move)
		{
			return (move >> 6) & 0x3f;
		}

		/// <summary>The piece type promoted to (Pieces.Knight ... Pieces.Queen), or Pieces.None.</summary>
		public static int GetPromotion(int move)
		{
			return (move >> 11) & Pieces.TypeMask;
		}

		internal static int CaptureFlags(int mover, int captured)
		{
			if (captured == Pieces.None)
				return 0;
			int flags = values[(captured & Pieces.TypeMask) >> 1] < values[(mover & Pieces.TypeMask) >> 1] ? LowCapture : HighCapture;
			if ((captured & Pieces.TypeMask) != Pieces.Pawn)
				flags |= NonPawnCapture;
			return flags;
		}
	}
}
