using System;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The game screen: a navigation stack that starts with the board (BoardVC).</summary>
	[Register("PlayAndWinVC")]
	public class PlayAndWinVC : UINavigationController
	{
		public PlayAndWinVC(IntPtr handle) : base(handle)
		{
		}
	}
}
