/*
 * Private helpers for physical shop products: one tests a product's category, the other turns the
 * numeric part of a product ID into an index.
 */
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Services;
using System;

namespace IXTADOR.IxneLio.iOS
{
	public static class PhysicalProductHandler
	{
		private static Func<LocalizedProduct, bool> isPhysicalProduct = product => product.Category == ProductCategory.PhysicalProducts;

		private static Func<LocalizedProduct, int?> getIndex = product => {
			// Replace strips every occurrence of the physical prefix. Example: a remainder of "5"
			// parses to 5 and gives index 3, while a non-numeric remainder gives null.
			var physical = product.Id.Replace(StoreProductIds.Physical, "");
			int index;
			if  (int.TryParse(physical, out index))
				return index - 2;
			return null;
		};

		private class PhysicalProductMetadata
		{
			public string url {set;get;}
		}
	}
}
