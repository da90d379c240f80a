using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>The board colour schemes and piece sets the user owns: the items of the shop's products bought.</summary>
	public class BoardPackagesService
	{
		public async Task<InventoryResult> GetAsync(string accessToken) => new InventoryResult { Items = (await iOS.Model.Instance.GetProducts()).Where(p => p.Inventory != null && InternalProductHandler.HasProduct(p.Pid)).Select(p => p.Inventory).ToList() };
	}

	public class InventoryResult
	{
		public List<Inventory> Items { get; set; }
	}

	/// <summary>The shop's products with their prices.</summary>
	public class ProductCatalogService
	{
		public async Task<ProductCatalogResult> GetProductsAsync() => new ProductCatalogResult { Products = (await iOS.Model.Instance.GetProducts()).ToList() };
	}

	public class ProductCatalogResult
	{
		public List<LocalizedProduct> Products { get; set; }
	}
}
