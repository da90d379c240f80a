/*
 * Holds one invite row's title, icon location and cell type; the setters are private, so the
 * values are fixed at construction.
 */
namespace IXTADOR.IxneLio.iOS
{
	public class InviteCellContent
	{
		public InviteCellContent (string title, string iconLocation, InviteCellType cellType)
		{
			Title = title;
			IconResourceLocation = iconLocation;
			CellType = cellType;
		}

		public string Title { get; private set; }

		public string IconResourceLocation { get; private set; }

		public InviteCellType CellType { get; private set; }
	}
}
