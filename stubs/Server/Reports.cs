// Stand-in for the game server's reports from the app: the "open app" report and the business-intelligence events, kept in memory and listed by a GET.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;

namespace Server
{
	public record OpenAppRequest (Guid UserId, string SessionId);

	public record OpenApp (Guid UserId, string Username, string SessionId, DateTime Time);

	public static class Reports
	{
		static readonly List<OpenApp> opens = new List<OpenApp> ();
		static readonly List<JsonElement> events = new List<JsonElement> ();

		public static void MapReports (this WebApplication app)
		{
			app.MapPost ("/developerproducts/openapp", (OpenAppRequest r) => {
				lock (opens)
					opens.Add (new OpenApp (r.UserId, Accounts.All.FirstOrDefault (a => a.Id == r.UserId)?.Username, r.SessionId, DateTime.UtcNow));
				return Array.Empty<string> ();
			});

			app.MapGet ("/developerproducts/openapp", () => {
				lock (opens)
					return opens.ToList ();
			});

			app.MapPost ("/bi/events", (JsonElement e) => {
				lock (events)
					events.Add (e);
				return new { success = true };
			});

			app.MapGet ("/bi/events", () => {
				lock (events)
					return events.ToList ();
			});
		}
	}
}
