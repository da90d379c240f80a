using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.iOS
{
	public class StoreKitAdapter
	{
		/// <summary>True when the product was bought and provided.</summary>
		public async Task<bool> Retry(BaseProduct product) => await InAppPurchaseService.BuyProduct(product.Product) == PurchaseProductRequestStatus.Success;
	}
}
