// Stand-in for the game server's scores: one store of game results, seeded from seed.json and added to by the members' score uploads, from which the highscore lists, statistics, archive, ratings and pictures are computed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public record LevelTopScoreRequest (int Id, string Password, string Gender, string CountryCode, string RatingType);

	public record OverallListRequest (int Id, string SessionValue);

	public record EventListRequest (int EventId, string VerificationToken);

	public record StatisticsRequest (string SessionToken, int Count);

	public record RatingsRequest (string AccessToken, string UserId);

	public record UploadScoreRequest (string Level, string GameYear, string UserId, string PercentCorrect, string ActivityCode, string Direction, bool NewHighestDifficultyUnlocked,
		string DeviceModel, string OperatingSystemName, string OperatingSystemVersion, string AppVersion, string MobileShare, string MobileShareType, string Country, string Language,
		string Birthday, string LastName, string FirstName, string Email, string CustomerId, string Created);

	public static class Scores
	{
		/// <summary>
		/// One game played: Outcome is "won", "drawn" or "lost"; EventId names the event or challenge it counted for.
		/// </summary>
		public class Result
		{
			public string Username { get; set; }
			public int Level { get; set; }
			public int Points { get; set; }
			public string Outcome { get; set; }
			public DateTime Time { get; set; }
			public int? EventId { get; set; }
			/// <summary>Set on a result a member uploaded: the activity and the game year it was played in.</summary>
			public string ActivityCode { get; set; }
			public string GameYear { get; set; }
		}

		/// <summary>
		/// An event or a challenge (Kind); it is archived once it has ended.
		/// </summary>
		public class Event
		{
			public int Id { get; set; }
			public string Name { get; set; }
			public string Kind { get; set; }
			public DateTime End { get; set; }
		}

		public class Seed
		{
			public JsonElement Rules { get; set; }
			public List<Result> Results { get; set; }
			public List<Event> Events { get; set; }
		}

		public const int StartRating = 1200;
		public const int RatingStep = 16;

		static readonly object gate = new object ();
		static Seed seed;

		public static List<Result> All => seed.Results;

		public static void Add (Result result)
		{
			lock (gate)
				seed.Results.Add (result);
		}

		static Accounts.Account Account (string username) => Accounts.All.FirstOrDefault (a => string.Equals (a.Username, username, StringComparison.OrdinalIgnoreCase));

		static string Name (Accounts.Account a) => a?.Nickname ?? a?.Username;

		/// <summary>
		/// The players with their points, most points first; the results are those that count.
		/// </summary>
		static List<(Accounts.Account Account, int Points, int Level)> Ranking (IEnumerable<Result> results) =>
			results.GroupBy (r => r.Username.ToLowerInvariant ()).Select (g => (Account (g.Key), g.Sum (r => r.Points), g.Max (r => r.Level)))
				.Where (p => p.Item1 != null).OrderByDescending (p => p.Item2).ToList ();

		/// <summary>
		/// The rating after each result of the player, in the order played: a win moves it up, a loss down.
		/// </summary>
		static List<(int Rating, DateTime Time)> History (Accounts.Account a)
		{
			var rating = StartRating;
			var history = new List<(int, DateTime)> ();
			foreach (var r in seed.Results.Where (r => Account (r.Username) == a).OrderBy (r => r.Time)) {
				rating += r.Outcome == "won" ? RatingStep : r.Outcome == "lost" ? -RatingStep : 0;
				history.Add ((rating, r.Time));
			}
			return history;
		}

		static int Rating (Accounts.Account a) => History (a).Select (h => h.Rating).DefaultIfEmpty (StartRating).Last ();

		static object Row (Accounts.Account a, int points, int level) => new { name = Name (a), points, level, country = a.CountryCode, media = a.Username };

		static object Statistics (Accounts.Account a, Func<Event, bool> events)
		{
			var mine = seed.Results.Where (r => Account (r.Username) == a).ToList ();
			return new {
				name = Name (a),
				points = mine.Sum (r => r.Points),
				played = mine.Count,
				wins = mine.Count (r => r.Outcome == "won"),
				ties = mine.Count (r => r.Outcome == "drawn"),
				losses = mine.Count (r => r.Outcome == "lost"),
				rating = Rating (a),
				events = seed.Events.Where (e => events (e) && mine.Any (r => r.EventId == e.Id)).OrderByDescending (e => e.End).Select (e => new {
					e.Id, e.Name, e.Kind, archived = e.End < DateTime.UtcNow,
					points = mine.Where (r => r.EventId == e.Id).Sum (r => r.Points),
					rank = Ranking (seed.Results.Where (r => r.EventId == e.Id)).FindIndex (p => p.Account == a) + 1
				}).ToList ()
			};
		}

		public static void MapScores (this WebApplication app)
		{
			seed = SeedFile.Read<Seed> ();
			var listSize = seed.Rules.GetProperty ("highscoreListSize").GetInt32 ();

			app.MapPost ("/highscores/level", (LevelTopScoreRequest r) => {
				lock (gate) {
					var account = r.Id >= 1 && r.Id <= Accounts.All.Count ? Accounts.All[r.Id - 1] : null;
					if (account == null || account.Password == null || account.Password != r.Password)
						return Results.Json (new { result = "Invalid_input" });
					var ranking = Ranking (seed.Results);
					var own = ranking.FirstOrDefault (p => p.Account == account);
					var rows = ranking.Take (listSize).Select (p => Row (p.Account, p.Points, p.Level)).Append (Row (account, own.Points, own.Level));
					return Results.Json (new { result = "OK", data2 = rows });
				}
			});

			app.MapPost ("/highscores/overall", (OverallListRequest r) => {
				lock (gate) {
					var account = Accounts.BySession (r.SessionValue);
					if (account == null || Accounts.All.IndexOf (account) + 1 != r.Id)
						return Results.StatusCode (StatusCodes.Status401Unauthorized);
					return Results.Json (Ranking (seed.Results).Select (p => Row (p.Account, p.Points, p.Level)));
				}
			});

			app.MapPost ("/highscores/event", (EventListRequest r) => {
				lock (gate) {
					if (Accounts.BySession (r.VerificationToken) == null)
						return Results.StatusCode (StatusCodes.Status401Unauthorized);
					return Results.Json (Ranking (seed.Results.Where (x => x.EventId == r.EventId)).Select (p => Row (p.Account, p.Points, p.Level)));
				}
			});

			app.MapPost ("/statistics", (StatisticsRequest r) => {
				lock (gate) {
					var account = Accounts.BySession (r.SessionToken);
					return account == null ? Results.Json (new { errorText = "Log in to see your statistics." }) : Results.Json (new { statistics = Statistics (account, e => true) });
				}
			});

			app.MapPost ("/statistics/archived", (StatisticsRequest r) => {
				lock (gate) {
					var account = Accounts.BySession (r.SessionToken);
					if (account == null)
						return Results.Json (new { errorText = "Log in to see your statistics." });
					var archived = seed.Events.Where (e => e.End < DateTime.UtcNow && seed.Results.Any (x => x.EventId == e.Id && Account (x.Username) == account))
						.OrderByDescending (e => e.End).Take (r.Count).ToList ();
					return Results.Json (new { statistics = Statistics (account, archived.Contains) });
				}
			});

			app.MapPost ("/ratings", (RatingsRequest r) => {
				lock (gate) {
					if (Accounts.BySession (r.AccessToken) == null)
						return Results.Json (new { errorText = "Log in to see ratings." });
					var account = Accounts.All.FirstOrDefault (a => a.Id.ToString () == r.UserId);
					if (account == null)
						return Results.Json (new { errorText = "No such player." });
					var rating = Rating (account);
					var mine = seed.Results.Where (x => Account (x.Username) == account).ToList ();
					return Results.Json (new {
						ratings = new[] { new { rating, gamesPlayed = mine.Count, gamesWon = mine.Count (x => x.Outcome == "won"), ratings = Accounts.All.Count (a => Rating (a) < rating) } }.Take (mine.Count == 0 ? 0 : 1),
						user = new { history = History (account).Select (h => new { h.Rating, date = h.Time }) }
					});
				}
			});

			app.MapGet ("/pictures/{media}", (string media) => Results.Bytes (Array.Empty<byte> ()));

			app.MapPost ("/scores/upload", (UploadScoreRequest r) => {
				var account = Guid.TryParse (r.UserId, out var id) ? Accounts.ById (id) : null;
				if (account == null)
					return new { message = "BADTOKEN=CLIENT_NOT_FOUND" };
				if (!int.TryParse (r.Level, out var level) || !int.TryParse (r.PercentCorrect, out var percent) || string.IsNullOrEmpty (r.ActivityCode))
					return new { message = "BADTOKEN=REQUEST_EMPTY" };
				var outcome = percent == 100 ? "won" : percent == 0 ? "lost" : "drawn";
				lock (gate) {
					if (seed.Results.Any (x => Account (x.Username) == account && x.ActivityCode == r.ActivityCode && x.Level == level && x.GameYear == r.GameYear && x.Outcome == outcome))
						return new { message = "BADTOKEN=DUPLICATE" };
					seed.Results.Add (new Result { Username = account.Username, Level = level, Points = percent, Outcome = outcome, Time = DateTime.UtcNow, ActivityCode = r.ActivityCode, GameYear = r.GameYear });
				}
				return new { message = "categorychallenges" };
			});

			app.MapGet ("/scores/uploaded", () => {
				lock (gate)
					return seed.Results.Where (x => x.ActivityCode != null).ToList ();
			});
		}
	}
}
