using SQLite;

namespace IXTADOR.IxneLio.iOS
{
	public class Language
	{
		[PrimaryKey]
		public string Short_Name { get; set; }
	}
}
