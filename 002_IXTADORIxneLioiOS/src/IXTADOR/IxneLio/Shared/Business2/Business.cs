using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared.Business2
{
	public static class Business
	{
		/// <summary>
		/// Forgets the session token the server no longer takes.
		/// </summary>
		public static void RemoveInvalidToken ()
		{
			LocalDataManager.UserInMemory.SessionToken = null;
		}
	}
}
