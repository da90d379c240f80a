/*
 * Stores true under "HideVideoLearning" in the standard user defaults.
 */
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	public partial class BoardVC
	{
		public static void HideVideoLearning ()
		{
			NSUserDefaults.StandardUserDefaults.SetBool (true, "HideVideoLearning");
		}
	}
}
