using System;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>A tile of the shop: the product's name and price, and a button that calls back with the product.</summary>
	public class ProductView : UIView
	{
		private readonly UILabel titleLabel;
		private readonly UILabel priceLabel;
		private readonly UIButton getButton;

		public ProductView(LocalizedProduct product, Action<LocalizedProduct> onGet, string buttonTextKey)
		{
			titleLabel = new UILabel(new CGRect(5, 5, 150, 30)) { Text = product.Title };
			priceLabel = new UILabel(new CGRect(5, 40, 150, 30)) { Text = product.Price };
			getButton = new UIButton(new CGRect(5, 75, 150, 30));
			getButton.SetTitle(Helper.loc(buttonTextKey), UIControlState.Normal);
			getButton.TouchUpInside += (sender, e) => onGet(product);
			AddSubviews(titleLabel, priceLabel, getButton);
		}
	}
}
