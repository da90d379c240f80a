/*
 * Maps store product ids to short ids and back, and looks up a product's category and type.
 * GetCategory and GetMetaData both search the list returned by iOS.Utils.GetLocalizedProducts().
 * Both use First, so they throw InvalidOperationException when no product matches. The file also
 * builds paths inside iOS.Model.Instance.workingDocsDir and holds store, analytics and cache
 * constants. Several of these constants are built from StorePrefix at compile time.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.Shared.Services
{
	/// <summary>Product ids without the App Store's prefix, and their categories.</summary>
	public static class ProductId
	{
		/// <summary>
		/// A full store id is this prefix plus a short id, for example
		/// "IXTADOR.IxneLio.iAP.BrainPower".
		/// </summary>
		public const string StorePrefix = "IXTADOR.IxneLio.iAP.";

		/// <summary>
		/// Replace removes every occurrence of the prefix, not only a leading one.
		/// "IXTADOR.IxneLio.iAP.UnlockYear" becomes "UnlockYear", and an id without the prefix
		/// comes back unchanged.
		/// </summary>
		public static string GetCleanProductId(string productId) => productId.Replace(StorePrefix, "");

		/// <summary>
		/// Re-adds the prefix, so it expects a short id. Passing a full id doubles the prefix,
		/// nothing matches, and First throws.
		/// </summary>
		public static ProductCategory GetCategory(string cleanProductId) => iOS.Utils.GetLocalizedProducts().First(p => p.Pid == StorePrefix + cleanProductId).Category;
	}

	public class ProductMetaData
	{
		public ProductTypes ProductType { get; set; }

		public ProductCategory Category { get; set; }
	}

	public class CategoryManager
	{
		/// <summary>What a product of the category is; throws for a product the shop does not have.</summary>
		public ProductMetaData GetMetaData(ProductCategory category, string productId)
		{
			// Both the full id and the category must match. The same id under another category
			// throws.
			var product = iOS.Utils.GetLocalizedProducts().First(p => p.Pid == productId && p.Category == category);
			// A product with no Inventory is reported as Consumable.
			return new ProductMetaData { ProductType = product.Inventory?.InventoryType ?? ProductTypes.Consumable, Category = category };
		}
	}

	/// <summary>Files in the app's documents folder.</summary>
	public class Filesystem
	{
		/// <summary>
		/// Combines the documents folder with the name. An absolute filename replaces the folder
		/// entirely, which is how Path.Combine behaves.
		/// </summary>
		public string File(string filename) => Path.Combine(iOS.Model.Instance.workingDocsDir, filename);

		/// <summary>
		/// Creates the file or overwrites an existing one.
		/// </summary>
		public Task WriteAllBytesAsync(string filename, byte[] bytes) => System.IO.File.WriteAllBytesAsync(File(filename), bytes);

		public static string FilenameWithoutExtension(string path) => Path.GetFileNameWithoutExtension(path);

		/// <summary>
		/// File.Delete does not throw when the file is absent.
		/// </summary>
		public static void Remove(string path) => System.IO.File.Delete(path);
	}

	public static class StoreProductIds
	{
		/// <summary>
		/// Evaluates at compile time to "IXTADOR.IxneLio.iAP.Physical".
		/// </summary>
		public const string Physical = ProductId.StorePrefix + "Physical";
	}

	public static class GACategories
	{
		public const string BuyPhysicalProduct = "Buy Physical Product";
		public const string BuyVideo = "Buy Video";
	}

	public static class GAActions
	{
		public const string Purchase = "Purchase";
	}

	public static class AppConstants
	{
		/// <summary>
		/// A compile-time constant: the prefix followed by "BrainPower".
		/// </summary>
		public const string IAP_BRAIN_POWER_PURCHASE_ID = ProductId.StorePrefix + "BrainPower";
		public const string CACHE_PRODUCT_IMAGES = "ProductImages";
	}
}
