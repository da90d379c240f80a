namespace IXTADOR.IxneLio.Shared.Business
{
	public enum ProductTypes
	{
		Consumable,
		Unlock,
		Hint,
		Endgame
	}

	public enum Products
	{
		OneHintSaverPuzzlePack
	}

	/// <summary>A product of the App Store with its name in the user's language.</summary>
	public class LocalizedProduct
	{
		public string Pid { get; set; }

		public string Name { get; set; }

		public Inventory Inventory { get; set; }
	}

	public class Inventory
	{
		public ProductTypes InventoryType { get; set; }
	}
}
