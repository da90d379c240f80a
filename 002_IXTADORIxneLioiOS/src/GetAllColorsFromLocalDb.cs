using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// A colour of the app's palette; the three columns hold its red, green and blue.
	/// </summary>
	public class LocalColor
	{
		[PrimaryKey]
		public int Id { get; set; }

		public int YellowCountry { get; set; }

		public int GreenCountry { get; set; }

		public int BlueCountry { get; set; }
	}

	public class LocalColors
	{
		public List<LocalColor> Table_2 { get; set; }
	}

	public class GetAllColorsFromLocalDb
	{
		public LocalColors getColors ()
		{
			return new LocalColors { Table_2 = LocalDataManager.DBconn.Table<LocalColor> ().OrderBy (c => c.Id).ToList () };
		}
	}
}
