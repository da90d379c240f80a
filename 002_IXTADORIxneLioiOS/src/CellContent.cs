namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// One row of a statistics table: its kind, texts, the event or challenge it is about (Id) and, for a header, the counts.
	/// </summary>
	public class CellContent
	{
		public CellType Type;
		public string Title;
		public string Text;
		public int Id;
		public int Points, Played, Rating;
	}
}
