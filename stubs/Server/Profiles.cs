// Stand-in for the game server's player profiles: a player's statistics, games, follow lists and picture, friends, and blocking.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public record PlayerRequest (string Token, string SessionToken, string UserId, string List, bool Cpx, bool Block);

	public static class Profiles
	{
		static readonly object gate = new object ();

		/// <summary>
		/// Blocker blocks Blocked: Blocked cannot follow Blocker, find him, or see his profile.
		/// </summary>
		static readonly List<(string Blocker, string Blocked)> blocks = new List<(string, string)> ();

		public static readonly HashSet<(string, string)> Friends = new HashSet<(string, string)> ();

		public static readonly Dictionary<string, byte[]> Pictures = new Dictionary<string, byte[]> ();

		public static bool Blocked (string blocker, string blocked)
		{
			lock (gate)
				return blocks.Contains ((blocker, blocked));
		}

		static Accounts.Account ById (string id) => Accounts.All.FirstOrDefault (a => a.Id.ToString () == id);

		static string Name (Accounts.Account a) => a.Nickname ?? a.Username;

		/// <summary>
		/// Answers for the player asked about, unless the token is no session (401), the player is unknown (404) or has blocked the asker.
		/// </summary>
		static IResult About (PlayerRequest r, Func<Accounts.Account, Accounts.Account, object> answer)
		{
			var me = Accounts.BySession (r.Token ?? r.SessionToken);
			if (me == null)
				return Results.Unauthorized ();
			var other = ById (r.UserId);
			if (other == null)
				return Results.NotFound ();
			if (Blocked (other.Username, me.Username))
				return Results.Json (new { errorText = "This player is not available." });
			lock (gate)
				return Results.Json (answer (me, other));
		}

		public static void SetPicture (string id, byte[] bytes)
		{
			lock (gate)
				Pictures[id] = bytes;
		}

		public static void MapProfiles (this WebApplication app)
		{
			app.MapGet ("/profile/{id}", (string id) => {
				lock (gate)
					return Results.Bytes (Pictures.TryGetValue (id, out var bytes) ? bytes : Array.Empty<byte> ());
			});

			app.MapPost ("/statistics/player", (PlayerRequest r) => About (r, (me, other) => {
				var ranking = Scores.All.GroupBy (x => x.Username).Select (g => (Username: g.Key, Points: g.Sum (x => x.Points))).OrderByDescending (p => p.Points).ToList ();
				var place = ranking.FindIndex (p => p.Username == other.Username) + 1;
				var levels = Scores.All.GroupBy (x => x.Level).OrderBy (g => g.Key).Select (g => (Level: g.Key, Top: g.GroupBy (x => x.Username).OrderByDescending (p => p.Sum (x => x.Points)).Take (10).Select (p => p.Key).ToList ()));
				return new {
					rankingsList = place == 0 ? new object[0] : new object[] { new { title = "Ranking", text = "Place " + place + " of " + ranking.Count + " - " + ranking[place - 1].Points + " points" } },
					topTenCategories = levels.Where (l => l.Top.Contains (other.Username)).Select (l => new { title = "Top ten of level " + l.Level, text = "Place " + (l.Top.IndexOf (other.Username) + 1) })
				};
			}));

			app.MapPost ("/games/player", (PlayerRequest r) => About (r, (me, other) => new {
				games = Scores.All.Where (x => x.Username == other.Username && (!r.Cpx || x.EventId == null)).OrderByDescending (x => x.Time)
					.Select (x => x.Time.ToString ("yyyy-MM-dd") + " - level " + x.Level + " - " + x.Outcome + " - " + x.Points + " points")
			}));

			app.MapPost ("/connections/player", (PlayerRequest r) => About (r, (me, other) => new {
				name = Name (other),
				blocked = blocks.Contains ((me.Username, other.Username)),
				items = Accounts.Seeded.Follows.Where (f => f.Status == "Following" && (r.List == "followers" ? f.Followed : f.Follower) == other.Username)
					.Select (f => Accounts.All.First (a => a.Username == (r.List == "followers" ? f.Follower : f.Followed)))
					.Select (a => new { userId = a.Id.ToString (), nickname = Name (a), status = Accounts.Seeded.Follows.FirstOrDefault (f => f.Follower == me.Username && f.Followed == a.Username)?.Status ?? "None", @private = !a.ShowProfile })
			}));

			app.MapPost ("/connections/block", (PlayerRequest r) => {
				var me = Accounts.BySession (r.Token);
				var other = ById (r.UserId);
				if (me == null || other == null || other == me)
					return Results.Json (new { status = "Exception", errorText = "No such player." });
				lock (gate) {
					blocks.Remove ((me.Username, other.Username));
					if (r.Block) {
						blocks.Add ((me.Username, other.Username));
						Accounts.Seeded.Follows.RemoveAll (f => f.Follower == other.Username && f.Followed == me.Username);
					}
				}
				return Results.Json (new { status = "Success" });
			});

			app.MapGet ("/connections/blocks", () => {
				lock (gate)
					return blocks.Select (b => b.Blocker + " blocks " + b.Blocked).ToList ();
			});
		}
	}
}
