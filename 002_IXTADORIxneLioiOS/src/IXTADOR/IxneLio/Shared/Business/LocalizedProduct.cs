namespace IXTADOR.IxneLio.Shared.Business
{
	public enum ProductTypes
	{
		Consumable,
		Unlock,
		Hint,
		Endgame,
		UNLOCK_APP,
		UNLOCK_APP_PC_BASED
	}

	public enum ProductCategory
	{
		PhysicalProducts,
		Valuables,
		Chess,
		Coaching,
		Merchandise
	}

	public enum Products
	{
		OneHintSaverPuzzlePack
	}

	/// <summary>A product of the App Store with its name in the user's language.</summary>
	public class LocalizedProduct
	{
		public LocalizedProduct ()
		{
		}

		public LocalizedProduct (string pid, string name, string price, string description, string imageUrl, string color)
		{
			Pid = pid;
			Name = name;
			Price = price;
			ThumbnailURL = imageUrl;
		}

		public string Pid { get; set; }

		public string Name { get; set; }

		/// <summary>UNLOCK_APP (or UNLOCK_APP_PC_BASED) for the product that unlocks every age of the level chooser.</summary>
		public ProductTypes ProductTypeID { get; set; }

		[System.Text.Json.Serialization.JsonIgnore]
		public string PID => Pid;

		[System.Text.Json.Serialization.JsonIgnore]
		public string INAppProductId => Pid;

		public Inventory Inventory { get; set; }

		public string Id => Pid;

		public string Title => Name;

		/// <summary>The App Store's price, with its currency, once the store has told it.</summary>
		public string Price { get; set; }

		public string CurrencyCode { get; set; }

		public string CurrencySymbol { get; set; }

		/// <summary>The shop category's id, a dot, and the product's own name, e.g. "2.goldenknight".</summary>
		public string UniqueId { get; set; }

		public string ThumbnailURL { get; set; }

		public ProductCategory Category { get; set; }

		public bool IsVideoProduct { get; set; }

		public bool IsPromoted { get; set; }

		public bool IsUpgradeProduct { get; set; }

		public LocalizedProduct Product => this;

		public string PurchaseIdiOS => Pid;

		public bool Consumable => Inventory?.InventoryType == ProductTypes.Consumable;

		public T GetCategoryMetaData<T>(ProductCategory category) where T : class, new() => Category == category ? new T() : null;
	}

	/// <summary>A product as the store sees it: what is bought and of which kind.</summary>
	public class BaseProduct
	{
		public string UniqueId { get; private set; }

		public ProductTypes Type { get; private set; }

		public LocalizedProduct Product { get; private set; }

		public static BaseProduct FromLocalizedProduct(LocalizedProduct product) => new BaseProduct { UniqueId = product.UniqueId, Type = product.Inventory?.InventoryType ?? ProductTypes.Consumable, Product = product };
	}

	public static class ShopProductCategories
	{
		public const int Videos = 1;
		public const int Valuables = 2;
		public const int Upgrades = 3;

		public static int UniqueIdToId(string uniqueId) => int.Parse(uniqueId.Substring(0, uniqueId.IndexOf('.')));
	}

	public class Inventory
	{
		public ProductTypes InventoryType { get; set; }

		/// <summary>For a board skin: Constants.BoardColorType with the "dark|light" colours as Pid, or Constants.PieceType with the pieces' prefix.</summary>
		public string Type { get; set; }

		public string Pid { get; set; }

		public static class Constants
		{
			public const string BoardColorType = "BoardColor";
			public const string PieceType = "Piece";
		}
	}
}
