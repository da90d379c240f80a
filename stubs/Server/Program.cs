// Stand-in for the game server and the telemetry service: listens where --urls says (default http://127.0.0.1:5080), state in memory, seeded from seed.json.
using System;
using System.IO;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Server;

var builder = WebApplication.CreateBuilder (args);
var app = builder.Build ();
app.MapAccounts ();
app.MapTelemetry ();
app.MapEvents ();
app.MapNews ();
app.MapSocial ();
app.MapShop ();
app.MapScores ();
app.MapReports ();
app.MapAchievements ();
app.MapSharing ();
app.MapTraining ();
app.MapProfiles ();
app.Run (builder.Configuration["urls"] ?? "http://127.0.0.1:5080");

namespace Server
{
	/// <summary>
	/// seed.json beside the server, that each area starts from.
	/// </summary>
	static class SeedFile
	{
		public static string Text => File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "seed.json"));

		public static T Read<T> () => JsonSerializer.Deserialize<T> (Text, new JsonSerializerOptions (JsonSerializerDefaults.Web));
	}
}
