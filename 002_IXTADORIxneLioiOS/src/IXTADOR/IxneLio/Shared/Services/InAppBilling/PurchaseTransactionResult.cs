/*
 * The two outcomes of a purchase transaction: Completed (0) and Failed (1).
 */
namespace IXTADOR.IxneLio.Shared.Services.InAppBilling
{
	public enum PurchaseTransactionResult
	{
		Completed,
		Failed
	}
}
