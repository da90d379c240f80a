using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SQLite;

namespace Tests
{
	/// <summary>
	/// Starts the app as a person would, with its own data folder, types the commands and returns what it printed.
	/// </summary>
	public class AppDriver
	{
		public readonly string Home = Path.Combine (Path.GetTempPath (), "ixnelio-" + Guid.NewGuid ().ToString ("N"));

		/// <summary>
		/// Environment variables the app is started with, such as SIGNIN_STANDIN for the sign-in stand-ins.
		/// </summary>
		public readonly System.Collections.Generic.Dictionary<string, string> Environment = new System.Collections.Generic.Dictionary<string, string> ();

		readonly string program;

		/// <param name="app">The folder of the app to start, the build's if none.</param>
		public AppDriver (string app = null)
		{
			program = Path.Combine (app ?? Output ("002_IXTADORIxneLioiOS"), "IXTADORIxneLioiOS.dll");
		}

		public static string Root {
			get {
				var dir = AppContext.BaseDirectory;
				while (!File.Exists (Path.Combine (dir, "Directory.Build.props")))
					dir = Path.GetDirectoryName (dir.TrimEnd ('/'));
				return dir;
			}
		}

		public static string Output (string project)
		{
			var configuration = new DirectoryInfo (AppContext.BaseDirectory.TrimEnd ('/')).Parent.Name;
			return Path.Combine (Root, project, "bin", configuration, "net10.0");
		}

		public string Run (params string[] commands)
		{
			var start = new ProcessStartInfo ("dotnet", program) {
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			start.Environment["IOS_HOME"] = Home;
			foreach (var variable in Environment)
				start.Environment[variable.Key] = variable.Value;
			using (var app = Process.Start (start)) {
				var error = app.StandardError.ReadToEndAsync ();
				foreach (var c in commands)
					app.StandardInput.WriteLine (c);
				app.StandardInput.Close ();
				var output = app.StandardOutput.ReadToEndAsync ();
				if (!app.WaitForExit (120000))
					app.Kill ();
				if (app.ExitCode != 0)
					throw new Exception ("the app crashed:\n" + output.Result + error.Result);
				return output.Result;
			}
		}

		/// <summary>
		/// The screen printed last.
		/// </summary>
		public static string Last (string output) => output.Substring (output.LastIndexOf ("== ", StringComparison.Ordinal));

		public SQLiteConnection LocalData ()
		{
			Directory.CreateDirectory (Path.Combine (Home, "Documents"));
			var db = new SQLiteConnection (Path.Combine (Home, "Documents", "IxneLio.db3"));
			db.CreateTable<IXTADOR.IxneLio.iOS.LocalUser> ();
			return db;
		}
	}
}
