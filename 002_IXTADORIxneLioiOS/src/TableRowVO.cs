namespace IXTADOR.IxneLio.iOS
{
	public class TableRowVO
	{
		public string Key;
		public string Value;
	}
}
