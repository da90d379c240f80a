using System.Collections.Generic;
using IXTADOR.IxneLio.Shared.Business2.UserData;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// What the rating screen shows: its cells, and the player of the last ratings fetched, with the rating history.
	/// </summary>
	public static class RatingVCCVDataSource
	{
		public static readonly List<CellContent> cellContents = new List<CellContent> ();

		public static RatingUser User { get; set; }
	}
}
