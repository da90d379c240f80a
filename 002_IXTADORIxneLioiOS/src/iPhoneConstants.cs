/*
 * Holds one shared layout value, a standard vertical inset of 16.
 */
namespace IXTADOR.IxneLio.iOS
{
	public static class iPhoneConstants
	{
		public const float StandardVerticalInset = 16;
	}
}
