/*
 * Two user modes; unregistered is the enum's default value.
 */
namespace IXTADOR.IxneLio.Shared.Business.VO
{
	public enum UserSimpleMode
	{
		unregistered,
		registered,
	}
}
