/*
 * Two one-member enums naming the reset of upgraded hints, as a request type and as an endpoint.
 */
namespace IXTADOR.IxneLio.Shared.Controller
{
	public enum ApiRequestType
	{
		ResetUpgradedActiveHints
	}

	public enum ApiEndPoint
	{
		ResetUpgradedActiveHint
	}
}
