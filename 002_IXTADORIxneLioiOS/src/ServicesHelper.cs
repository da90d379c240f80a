/*
 * Gives null rather than failing when UserIdentity has no profile.
 */
using IXTADOR.IxneLio.Shared.ViewModels;

namespace IXTADOR.IxneLio.iOS
{
	public static class ServicesHelper
	{
		/// <summary>The signed-in account's username.</summary>
		public static string AccountName => UserIdentity.Instance.Profile?.Username;
	}
}
