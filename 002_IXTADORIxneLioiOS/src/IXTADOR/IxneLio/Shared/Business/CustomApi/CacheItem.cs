/*
 * A generic holder that wraps one value of any type in Item.
 */
namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	public class CacheItem<T>
	{
		public T Item { get; set; }
	}
}
