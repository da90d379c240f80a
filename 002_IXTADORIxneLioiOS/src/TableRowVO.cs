/*
 * A key and a value, both strings, for one table row.
 */
namespace IXTADOR.IxneLio.iOS
{
	public class TableRowVO
	{
		public string Key { get; set; }

		public string Value { get; set; }
	}
}
