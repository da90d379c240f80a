// Stand-in for the game server's news: each source's items and their pictures, from the "news" and "pictures" blocks of seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	static class News
	{
		class Seed
		{
			public Dictionary<string, JsonElement> News { get; set; } = new Dictionary<string, JsonElement> ();
			public Dictionary<string, string> Pictures { get; set; } = new Dictionary<string, string> ();
		}

		public static void MapNews (this WebApplication app)
		{
			var seed = SeedFile.Read<Seed> ();
			app.MapGet ("/news/{source}", (string source) => seed.News.TryGetValue (source, out var items) ? Results.Json (items) : Results.NotFound ());
			app.MapGet ("/news/pictures/{name}", (string name) => seed.Pictures.TryGetValue (name, out var picture) ? Results.Bytes (Convert.FromBase64String (picture), "image/png") : Results.NotFound ());
		}
	}
}
