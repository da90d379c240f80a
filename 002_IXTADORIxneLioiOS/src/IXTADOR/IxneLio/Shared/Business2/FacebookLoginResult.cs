/*
 * A subclass of ThirdPartyLoginResult that adds no members of its own.
 */
using IXTADOR.IxneLio.Shared.Business.ReturnResults;

namespace IXTADOR.IxneLio.Shared.Business2
{
	public class FacebookLoginResult : ThirdPartyLoginResult
	{
	}
}
