using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// A product an event can be joined with, listed for the member to choose.
	/// </summary>
	public class EventProduct : TableRowVO
	{
		public string APPLE_PRODUCT_ID { get; set; }
	}
}
