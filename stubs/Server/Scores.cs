// Stand-in for the game server's score calls: the members' uploaded game results (kept for the score lists too), member profiles by id, share transactions and the training content.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public record UploadScoreRequest (string Level, string GameYear, string UserId, string PercentCorrect, string ActivityCode, string Direction, bool NewHighestDifficultyUnlocked,
		string DeviceModel, string OperatingSystemName, string OperatingSystemVersion, string AppVersion, string MobileShare, string MobileShareType, string Country, string Language,
		string Birthday, string LastName, string FirstName, string Email, string CustomerId, string Created);

	public record UploadedScore (Guid MemberId, string Nickname, string ActivityCode, string Level, string GameYear, string PercentCorrect, string Direction, DateTime Time);

	public record TransactionRequest (string SessionToken, string Category, string Action, bool Notify);

	public record Transaction (string Username, string Category, string Action, DateTime Time);

	public static class Scores
	{
		static readonly object gate = new object ();

		/// <summary>Every game result members uploaded, in the order they came.</summary>
		public static readonly List<UploadedScore> Uploaded = new List<UploadedScore> ();

		static readonly List<Transaction> transactions = new List<Transaction> ();

		public static void MapScores (this WebApplication app)
		{
			var content = JsonDocument.Parse (File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "seed.json"))).RootElement.GetProperty ("content");

			app.MapPost ("/scores/upload", (UploadScoreRequest r) => {
				var account = Guid.TryParse (r.UserId, out var id) ? Accounts.ById (id) : null;
				if (account == null)
					return new { message = "BADTOKEN=CLIENT_NOT_FOUND" };
				if (string.IsNullOrEmpty (r.Level) || string.IsNullOrEmpty (r.ActivityCode))
					return new { message = "BADTOKEN=REQUEST_EMPTY" };
				lock (gate) {
					if (Uploaded.Any (s => s.MemberId == id && s.ActivityCode == r.ActivityCode && s.Level == r.Level && s.GameYear == r.GameYear && s.PercentCorrect == r.PercentCorrect))
						return new { message = "BADTOKEN=DUPLICATE" };
					Uploaded.Add (new UploadedScore (id, account.Nickname, r.ActivityCode, r.Level, r.GameYear, r.PercentCorrect, r.Direction, DateTime.UtcNow));
				}
				return new { message = "categorychallenges" };
			});

			app.MapGet ("/scores/uploaded", () => {
				lock (gate)
					return Uploaded.ToList ();
			});

			app.MapGet ("/accounts/profile/{id}", (string id) => {
				var account = Guid.TryParse (id, out var guid) ? Accounts.ById (guid) : null;
				return new { memberProfile = account == null ? null : new { ID = account.Id.ToString (), MemberId = account.Id.ToString (), FirstName = account.Nickname, account.Email, Country = account.CountryCode } };
			});

			app.MapPost ("/transactions", (TransactionRequest r) => {
				lock (gate)
					transactions.Add (new Transaction (Accounts.BySession (r.SessionToken)?.Username, r.Category, r.Action, DateTime.UtcNow));
				return new { success = true };
			});

			app.MapGet ("/transactions", () => {
				lock (gate)
					return transactions.ToList ();
			});

			app.MapGet ("/getContent.aspx", (string @ref) => {
				var item = content.EnumerateArray ().FirstOrDefault (c => c.GetProperty ("ref").GetString () == @ref);
				return item.ValueKind == JsonValueKind.Undefined ? Results.NotFound () : Results.Json (item);
			});
		}
	}
}
