/*
 * String tokens for messages passed between screens. Each constant's value equals its name, so a
 * received token can be compared directly with these constants.
 */
namespace IXTADOR.IxneLio.NativeCommunication
{
	/// <summary>A message between the screens; the token says what it asks for.</summary>
	public class NativeMessage
	{
		public const string PLAY_GAME = "PLAY_GAME";
		public const string SHOW_CHOOSE_SHARE = "SHOW_CHOOSE_SHARE";
		public const string SHOW_LOGIN = "SHOW_LOGIN";
		public const string SHOW_INSTRUCTIONS_5 = "SHOW_INSTRUCTIONS_5";
		public const string SHOW_UPGRADE = "SHOW_UPGRADE";
		public const string HIDE_UPGRADE = "HIDE_UPGRADE";
		public const string SHOW_RALLARA_CHOOSER = "SHOW_RALLARA_CHOOSER";
		/// <summary>
		/// Unlike the upper-case tokens above, the share tokens are in mixed case; each value still
		/// equals its name.
		/// </summary>
		public const string ShareFacebook = "ShareFacebook";
		public const string ShareTwitter = "ShareTwitter";
		public const string ShareGoogle = "ShareGoogle";
		public const string ShareEmail = "ShareEmail";
	}
}
