// Stand-in for the game server's calls around a finished game: member profiles by id, share transactions and the training content.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public record TransactionRequest (string SessionToken, string Category, string Action, bool Notify);

	public record Transaction (string Username, string Category, string Action, DateTime Time);

	public static class Sharing
	{
		static readonly object gate = new object ();
		static readonly List<Transaction> transactions = new List<Transaction> ();

		public static void MapSharing (this WebApplication app)
		{
			var content = JsonDocument.Parse (SeedFile.Text).RootElement.GetProperty ("content");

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
