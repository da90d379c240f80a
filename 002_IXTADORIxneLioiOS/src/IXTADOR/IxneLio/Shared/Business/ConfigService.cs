/*
 * One shared instance stores each string setting in the standard user defaults under "Config."
 * plus the property's name. MenuHack is stored as a bool, and two flags are plain properties with
 * no storage behind them. CleanConfig deletes the stored keys listed in keys, and
 * ReloadConfigFiles synchronizes the defaults.
 */
using System.Runtime.CompilerServices;
using Foundation;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// The app's configuration: kept in the user defaults; the exit and update flags last until the app stops.
	/// </summary>
	public class ConfigService
	{
		/// <summary>
		/// This list must name every stored property so that CleanConfig removes it; a property
		/// left out keeps its value after cleaning.
		/// </summary>
		static readonly string[] keys = { nameof (MenuHack), nameof (UserName), nameof (SmsCoCode), nameof (AdvertiserCode), nameof (WorkSession), nameof (CheckFormTrigger) };

		public static ConfigService Instance { get; } = new ConfigService ();

		static NSUserDefaults Defaults => NSUserDefaults.StandardUserDefaults;

		/// <summary>
		/// CallerMemberName fills key with the calling property's name, so UserName reads
		/// "Config.UserName". A missing value reads as an empty string, never null.
		/// </summary>
		static string Get ([CallerMemberName] string key = null) => Defaults.StringForKey ("Config." + key) ?? string.Empty;

		/// <summary>
		/// Writes under the same "Config." key that Get reads, named by the calling property's
		/// setter.
		/// </summary>
		static void Set (string value, [CallerMemberName] string key = null) => Defaults.SetString (value, "Config." + key);

		public bool MenuHack {
			// BoolForKey gives false when the key is absent, so MenuHack starts false.
			get { return Defaults.BoolForKey ("Config." + nameof (MenuHack)); }
			set { Defaults.SetBool (value, "Config." + nameof (MenuHack)); }
		}

		public bool NeedExit { get; set; }

		public bool ForceUpdate { get; set; }

		public string UserName { get { return Get (); } set { Set (value); } }

		public string SmsCoCode { get { return Get (); } set { Set (value); } }

		public string AdvertiserCode { get { return Get (); } set { Set (value); } }

		public string WorkSession { get { return Get (); } set { Set (value); } }

		public string CheckFormTrigger { get { return Get (); } set { Set (value); } }

		public void CleanConfig ()
		{
			foreach (var key in keys)
				Defaults.RemoveObject ("Config." + key);
		}

		public void ReloadConfigFiles ()
		{
			Defaults.Synchronize ();
		}
	}
}
