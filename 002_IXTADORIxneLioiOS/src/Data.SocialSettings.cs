using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	public enum SocialSetting
	{
		Debug,
	}

	/// <summary>
	/// Switches kept in the user defaults under their names; one never set is off.
	/// </summary>
	public class SocialSettings
	{
		public bool GetValue (SocialSetting setting) => NSUserDefaults.StandardUserDefaults.BoolForKey (setting.ToString ());
	}

	public static partial class Data
	{
		public static SocialSettings SocialSettings { get; } = new SocialSettings ();
	}
}
