/*
 * Shows loading, then fetches the products and buys the first-unlock month product through
 * InAppPurchaseService.
 */
using System.Linq;
using IXTADOR.IxneLio.Shared;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class UnlockMonthSelectorVC
	{
		private readonly IxneLioSession session = new IxneLioSession();

		private TitleBarButton ButtonWithTitleAndBarButtonStyle(string title, UIBarButtonItemStyle style) => new TitleBarButton(title, style);

		/// <summary>Buys the monthly unlock; the store's notifications tell how it went.</summary>
		private async void referenceKey_firstUnlockPromoValue()
		{
			startLoading();
			// First throws when no product has that id.
			await InAppPurchaseService.BuyProduct((await _model.GetProducts()).First(p => p.Pid == InAppStore.IAP_FIRST_UNLOCK_MONTH_PRODUCT_ID));
		}
	}
}
