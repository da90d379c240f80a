// Stand-in for Google.iOS.SessionManager, the analytics session of the Google SDK: keeps the screen set and the views hit.
using System.Collections.Generic;

namespace Google.iOS
{
	public class SessionManager
	{
		public static SessionManager SharedInstance { get; } = new SessionManager ();

		public string Screen { get; private set; }

		public List<string> ViewHits { get; } = new List<string> ();

		public void LogSetScreen (string screen, string bundleId) => Screen = screen;

		public void LogViewHit (string view) => ViewHits.Add (view);
	}
}
