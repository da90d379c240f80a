using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The game server's stand-in, started once for the tests that need it, where the app looks for it (its ServerAddress setting); one
	/// already answering there (started by the README's start) is used as it is. While another program holds
	/// the address, it tries again for two minutes.
	/// </summary>
	public class ServerFixture : IDisposable
	{
		public static readonly string Address = System.Xml.Linq.XDocument.Load (Path.Combine (AppDriver.Output ("002_IXTADORIxneLioiOS"), "Info.plist"))
			.Descendants ("key").First (k => k.Value == "ServerAddress").ElementsAfterSelf ().First ().Value;

		readonly HttpClient http = new HttpClient ();
		Process server;

		public ServerFixture ()
		{
			for (int attempt = 0; attempt < 60; attempt++) {
				if (Start () || Answers ())
					return;
				Thread.Sleep (2000);
			}
			throw new Exception ("the server stand-in could not listen at " + Address);
		}

		bool Start () => !(server = Start (AppDriver.Output ("stubs/Server"), Address)).HasExited;

		/// <summary>
		/// Starts the server stand-in of the folder at the address and waits until it listens there or has ended.
		/// </summary>
		public static Process Start (string folder, string address)
		{
			var listening = new ManualResetEventSlim ();
			var server = Process.Start (new ProcessStartInfo ("dotnet", Path.Combine (folder, "Server.dll") + " --urls " + address.TrimEnd ('/')) {
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			});
			server.OutputDataReceived += (s, e) => {
				if (e.Data != null && e.Data.Contains ("Now listening on"))
					listening.Set ();
			};
			server.ErrorDataReceived += (s, e) => { };
			server.BeginOutputReadLine ();
			server.BeginErrorReadLine ();
			while (!listening.IsSet && !server.HasExited)
				Thread.Sleep (50);
			return server;
		}

		/// <summary>
		/// An address on this machine that nothing listens at.
		/// </summary>
		public static string FreeAddress ()
		{
			var listener = new System.Net.Sockets.TcpListener (System.Net.IPAddress.Loopback, 0);
			listener.Start ();
			var address = "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port + "/";
			listener.Stop ();
			return address;
		}

		/// <summary>
		/// Runs the call with the app's ServerAddress setting at a port nothing listens on.
		/// </summary>
		public static async Task Unreachable (Func<Task> call)
		{
			var info = typeof (Foundation.NSBundle).GetField ("info", BindingFlags.Instance | BindingFlags.NonPublic);
			var kept = Foundation.NSBundle.MainBundle.InfoDictionary;
			var closed = new Foundation.NSString (FreeAddress ());
			info.SetValue (Foundation.NSBundle.MainBundle, Foundation.NSDictionary.FromObjectsAndKeys (kept.Keys.Select (k => k.ToString () == "ServerAddress" ? closed : kept[k]).ToArray (), kept.Keys));
			try {
				await call ();
			} finally {
				info.SetValue (Foundation.NSBundle.MainBundle, kept);
			}
		}

		public string Get (string path) => http.GetStringAsync (Address + path).GetAwaiter ().GetResult ();

		bool Answers ()
		{
			try {
				Get ("rules");
				return true;
			} catch (HttpRequestException) {
				return false;
			}
		}

		public void Dispose ()
		{
			if (server.HasExited)
				return;
			server.Kill ();
			server.WaitForExit ();
		}
	}

	/// <summary>
	/// A copy of the server stand-in whose seed has no event going on, at an address of its own, and a copy of the app
	/// that asks it.
	/// </summary>
	public class NoEventServer : IDisposable
	{
		readonly string folder = Path.Combine (Path.GetTempPath (), "ixnelio-noevent-" + Guid.NewGuid ().ToString ("N"));
		readonly Process server;

		public readonly string App;

		public NoEventServer ()
		{
			var address = ServerFixture.FreeAddress ();
			var seed = Path.Combine (Copy (AppDriver.Output ("stubs/Server"), "server"), "seed.json");
			var json = JsonNode.Parse (File.ReadAllText (seed));
			json["liveEvents"] = new JsonArray ();
			File.WriteAllText (seed, json.ToJsonString ());
			server = ServerFixture.Start (Path.GetDirectoryName (seed), address);
			var info = Path.Combine (App = Copy (AppDriver.Output ("002_IXTADORIxneLioiOS"), "app"), "Info.plist");
			File.WriteAllText (info, File.ReadAllText (info).Replace (ServerFixture.Address, address));
		}

		string Copy (string from, string name)
		{
			var to = Path.Combine (folder, name);
			foreach (var file in Directory.GetFiles (from, "*", SearchOption.AllDirectories)) {
				var target = Path.Combine (to, Path.GetRelativePath (from, file));
				Directory.CreateDirectory (Path.GetDirectoryName (target));
				File.Copy (file, target);
			}
			return to;
		}

		public void Dispose ()
		{
			server.Kill ();
			server.WaitForExit ();
			Directory.Delete (folder, true);
		}
	}

	[CollectionDefinition ("Server")]
	public class ServerCollection : ICollectionFixture<ServerFixture>
	{
	}
}
