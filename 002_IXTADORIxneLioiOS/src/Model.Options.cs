using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The switches of the settings screen, kept in the user defaults; each is on until switched off.
	/// </summary>
	public partial class Model
	{
		public bool Sound {
			get { return Option (nameof (Sound)); }
			set { SetOption (nameof (Sound), value); }
		}

		public bool LegalMoves {
			get { return Option (nameof (LegalMoves)); }
			set { SetOption (nameof (LegalMoves), value); }
		}

		public bool LastMove {
			get { return Option (nameof (LastMove)); }
			set { SetOption (nameof (LastMove), value); }
		}

		static bool Option (string key) => NSUserDefaults.StandardUserDefaults.StringForKey (key) != "off";

		static void SetOption (string key, bool on) => NSUserDefaults.StandardUserDefaults.SetString (on ? "on" : "off", key);
	}
}
