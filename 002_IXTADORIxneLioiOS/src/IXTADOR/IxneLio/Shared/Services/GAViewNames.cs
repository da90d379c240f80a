/*
 * View names as string constants. The value is the exact text passed on, not the constant's name.
 */
namespace IXTADOR.IxneLio.Shared.Services
{
	public static class GAViewNames
	{
		public const string AppStart = "App start";
	}
}
