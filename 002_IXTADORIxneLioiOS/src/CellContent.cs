using System.Text.Json;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// One row of a statistics table: its kind, texts, the event or challenge it is about (Id) and, for a header, the counts.
	/// A profile's row also carries its menu key (Bulk for a connection action) and the player's picture.
	/// </summary>
	public class CellContent
	{
		public CellType Type;
		public string Title;
		public string Text;
		public int Id;
		public int Points, Played, Rating;
		public string Key;
		public bool Bulk;
		public UIImage cellImage;

		public static CellContent CreateFromJSON (JsonElement cell)
		{
			if (!cell.TryGetProperty ("title", out var title))
				return null;
			return new CellContent {
				Type = CellType.Activity, Title = title.GetString (),
				Text = cell.TryGetProperty ("text", out var text) ? text.GetString () : null,
				Key = cell.TryGetProperty ("key", out var key) ? key.GetString () : null
			};
		}

		public StandardMenuItem ConvertToMenuItem () => new StandardMenuItem { key = Key };

		public object ConvertToBulkMenuItem () => Bulk ? new BulkOptionMenuItem { key = Key, IsBulkOptionItem = true, SubMenu = new System.Collections.Generic.List<BulkOptionMenuItem> () } : ConvertToMenuItem ();
	}

	/// <summary>
	/// A profile's row of the player's Followers and Following counts, each opening that list; Title is the player's name.
	/// </summary>
	public class CellContentWithActions : CellContent
	{
		public int Followers, Following;
	}
}
