using System.Collections.Generic;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Services.InAppBilling;

namespace IXTADOR.IxneLio.Shared.ViewModels
{
	/// <summary>The platform's store: its prices for the products, and buying one.</summary>
	public interface IInAppBillingService
	{
		List<LocalizedProduct> LocalizedProducts { get; }

		Task Localize(List<LocalizedProduct> products);

		Task<PurchaseTransactionResult> PurchaseProduct(string productId);
	}
}
