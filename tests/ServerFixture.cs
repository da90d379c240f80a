using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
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

		bool Start ()
		{
			var listening = new ManualResetEventSlim ();
			server = Process.Start (new ProcessStartInfo ("dotnet", Path.Combine (AppDriver.Output ("stubs/Server"), "Server.dll") + " --urls " + Address.TrimEnd ('/')) {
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
			return listening.IsSet;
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

	[CollectionDefinition ("Server")]
	public class ServerCollection : ICollectionFixture<ServerFixture>
	{
	}
}
