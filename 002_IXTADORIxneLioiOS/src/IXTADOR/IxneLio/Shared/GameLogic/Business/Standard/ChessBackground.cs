/*
 * A background chosen by image name, and a list of them that records which index is the default.
 */
using System.Collections.Generic;

namespace IXTADOR.IxneLio.Shared.GameLogic.Business.Standard
{
	/// <summary>A pattern drawn behind the board.</summary>
	public class ChessBackground
	{
		public string ImageName { get; set; }
	}

	public class ChessBackgrounds : List<ChessBackground>
	{
		public int IndexOfDefaultValue { get; set; }
	}
}
