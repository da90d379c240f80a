// Stand-in for the iOS app sandbox: the app's data folder, set by IOS_HOME, else AppData beside the program.
using System;
using System.IO;

namespace IOSHost
{
	static class AppContainer
	{
		public static string Root {
			get {
				var home = Environment.GetEnvironmentVariable ("IOS_HOME");
				return string.IsNullOrEmpty (home) ? Path.Combine (AppContext.BaseDirectory, "AppData") : home;
			}
		}

		public static string Documents => Folder ("Documents");

		public static string Library => Folder ("Library");

		static string Folder (string name)
		{
			var path = Path.Combine (Root, name);
			Directory.CreateDirectory (path);
			return path;
		}
	}
}
