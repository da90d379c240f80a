/*
 * Static class with two parameterless methods, RestoreFromKeyChain and SetMinimumLevel; it holds
 * no state.
 */
namespace IXTADOR.IxneLio.iOS
{
	public static class GameStorage
	{
		public static void RestoreFromKeyChain ()
		{
		}

		public static void SetMinimumLevel()
		{
		}

	}


}
