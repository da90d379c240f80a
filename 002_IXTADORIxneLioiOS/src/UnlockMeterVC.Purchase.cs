using System;
using System.Linq;
using IXTADOR.IxneLio.Shared;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class UnlockMeterVC
	{
		private readonly IxneLioSession session = new IxneLioSession();

		private TitleBarButton ButtonWithTitleAndBarButtonStyle(string title, UIBarButtonItemStyle style) => new TitleBarButton(title, style);

		/// <summary>Buys the yearly unlock; the store's notifications tell how it went.</summary>
		private async void referenceKey_secondUnlockPromoValue()
		{
			_activityIndicator.StartAnimating();
			View.UserInteractionEnabled = false;
			await InAppPurchaseService.BuyProduct((await _model.GetProducts()).First(p => p.Pid == InAppStore.IAP_SECOND_UNLOCK_YEAR_PRODUCT_ID));
		}
	}

	/// <summary>A bar button that tells of a tap as a button does.</summary>
	public class TitleBarButton : UIBarButtonItem
	{
		public TitleBarButton(string title, UIBarButtonItemStyle style) : base(title, style, null)
		{
			Clicked += (sender, e) => TouchUpInside?.Invoke(sender, e);
		}

		public event EventHandler TouchUpInside;
	}
}
