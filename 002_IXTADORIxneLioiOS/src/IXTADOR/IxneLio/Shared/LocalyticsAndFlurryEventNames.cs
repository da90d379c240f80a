/*
 * String constants naming analytics events. The values, not the constant names, are the text
 * recorded, so editing a value changes which event is logged.
 */
namespace IXTADOR.IxneLio.Shared
{
	public static class LocalyticsAndFlurryEventNames
	{
		public const string CLICKON_HAVEFORGOTENCREDENTIALS = "ClickOn_HaveForgottenCredentials";
		public const string CLICKON_LOGINFACEBOOK = "ClickOn_LoginFacebook";
		public const string CLICKON_SIGNUP = "ClickOn_SignUp";
		public const string LOGIN = "Login";
		public const string LINKEDFACEBOOK = "LinkedFacebook";
		public const string TRAINWITHME = "TrainWithMe";
	}
}
