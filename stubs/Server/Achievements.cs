// Stand-in for the game server's achievements and trophies: the seeded achievements, each reached by a goal over a player's game results.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Achievements
	{
		/// <summary>
		/// Goal: "won", "drawn" or "lost" (games with that outcome), "games" (all played) or "level" (highest reached), up to Target.
		/// </summary>
		public class Achievement
		{
			public string Id { get; set; }
			public string Title { get; set; }
			public string Description { get; set; }
			public string Goal { get; set; }
			public int Target { get; set; }
			public string ShareText { get; set; }
			public string ShareMessage { get; set; }
			public string ShareMessageButtonText { get; set; }
			public bool ShowBanner { get; set; }
		}

		class Seed
		{
			public List<Achievement> Achievements { get; set; }
		}

		static int Score (Achievement a, List<Scores.Result> results) =>
			a.Goal == "level" ? results.Select (r => r.Level).DefaultIfEmpty (0).Max () : results.Count (r => a.Goal == "games" || r.Outcome == a.Goal);

		/// <summary>
		/// The player's progress: the goal counted over the results played so far, and when it was first reached.
		/// </summary>
		static object Progress (Achievement a, List<Scores.Result> results, string images)
		{
			var score = Math.Min (Score (a, results), a.Target);
			var earned = Enumerable.Range (1, results.Count).Select (n => results.Take (n).ToList ()).FirstOrDefault (played => Score (a, played) >= a.Target)?.Last ().Time;
			return new {
				a.Title, a.Description, imageUrl = images + a.Id, progressDescription = score + "/" + a.Target, completed = score >= a.Target, badgeEarned = earned,
				a.ShareText, shareImageURL = images + a.Id, a.ShareMessage, a.ShareMessageButtonText, a.ShowBanner
			};
		}

		static List<Scores.Result> ResultsOf (Accounts.Account player) =>
			Scores.All.Where (r => string.Equals (r.Username, player.Username, StringComparison.OrdinalIgnoreCase)).OrderBy (r => r.Time).ToList ();

		public static void MapAchievements (this WebApplication app)
		{
			var achievements = SeedFile.Read<Seed> ().Achievements;

			app.MapGet ("/achievements", (HttpRequest request, string token, string userId, string category) => {
				if (Accounts.BySession (token) == null)
					return Results.Unauthorized ();
				var player = Accounts.All.FirstOrDefault (a => a.Id.ToString () == userId);
				if (player == null)
					return Results.Json (new { errorText = "Unknown player" });
				var results = ResultsOf (player);
				var images = request.Scheme + "://" + request.Host + "/achievements/images/";
				var all = achievements.Where (a => category != "completed" || Score (a, results) >= a.Target).Select (a => Progress (a, results, images));
				return Results.Json (new { achievements = all.ToList () });
			});

			app.MapGet ("/achievements/images/{id}", (string id) => Results.File (Convert.FromBase64String ("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="), "image/png"));

			app.MapGet ("/trophies", (string userId) => {
				var player = Accounts.All.FirstOrDefault (a => a.Id.ToString () == userId);
				return Results.Json (player == null ? new List<object> () : ResultsOf (player).Select (r => (object)new {
					userId, trophy = r.Outcome == "won" ? "Win" : r.Outcome == "drawn" ? "Draw" : "Lose"
				}).ToList ());
			});
		}
	}
}
