/*
 * Generic shortcut that asks Business.Services.GetService for a reference type.
 */
namespace IXTADOR.IxneLio.Shared
{
	public static class ResolverUIApp
	{
		public static T Resolve<T> () where T : class => Business.Services.GetService<T> ();
	}
}
