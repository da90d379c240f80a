/*
 * Registers the app's responses to native messages on Messenger.Default. The three handlers start
 * a game at the person's current memory level, show the sign-in screen, or show the share screen.
 * Each one presents over whichever view controller is topmost when the message arrives. Register
 * adds new handlers each time it is called.
 */
using IXTADOR.IxneLio.NativeCommunication;
using Swash.Messaging.iOS;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>What the app does for the messages the screens send.</summary>
	public static class NativeMessageHandlers
	{
		public static void Register ()
		{
			var messenger = Messenger.Default;
			// The level is read when the message arrives, not when the handler is registered.
			messenger.Register<NativeMessage> (typeof (NativeMessageHandlers), NativeMessage.PLAY_GAME, message => Utils.StartGame (Model.Instance.Person.CurrentMemoryLevel));
			messenger.Register<NativeMessage> (typeof (NativeMessageHandlers), NativeMessage.SHOW_LOGIN, message =>
				UIApplication.SharedApplication.TopViewController ().PresentViewController (Constants.MainStoryboard.InstantiateViewController ("SignInVC"), true, null));
			messenger.Register<NativeMessage> (typeof (NativeMessageHandlers), NativeMessage.SHOW_CHOOSE_SHARE, message => {
				// The cast throws InvalidCastException if the storyboard id builds a different
				// controller class.
				var share = (ShareResultVC)Constants.MainStoryboard.InstantiateViewController ("ShareResultVC");
				// Result is set to -1 before the screen is presented.
				share.Result = -1;
				UIApplication.SharedApplication.TopViewController ().PresentViewController (share, true, null);
			});
		}
	}
}
