// Stand-in for the game server's events: ongoing and upcoming events against today, their products and images, the members' joins, and the challenges' match lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public record JoinRequest (string EventCode, Guid MemberId);

	public static class Events
	{
		/// <summary>
		/// An event; its dates are days from the server's start, so it stays ongoing or upcoming.
		/// </summary>
		public class Event
		{
			public int EventId { get; set; }
			public string Code { get; set; }
			public string Name { get; set; }
			public string Country { get; set; }
			public string ChallengeId { get; set; }
			public int StartDays { get; set; }
			public int EndDays { get; set; }
			public DateTime StartDate => DateTime.Today.AddDays (StartDays);
			public DateTime EndDate => DateTime.Today.AddDays (EndDays).AddHours (23);
			public string UrlEventImage { get; set; }
			public JsonElement? Messages { get; set; }
			public JsonElement? Products { get; set; }
		}

		public record Join (string Username, string Code);

		public class Seed
		{
			public List<Event> LiveEvents { get; set; }
			public List<Join> EventJoins { get; set; }
			public Dictionary<string, JsonElement> Matches { get; set; }
		}

		// A 1x1 PNG, the picture of every event.
		static readonly byte[] picture = Convert.FromBase64String ("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
		static readonly object gate = new object ();
		static Seed seed;

		public static void MapEvents (this WebApplication app)
		{
			seed = SeedFile.Read<Seed> ();

			app.MapGet ("/events/ongoing", () => seed.LiveEvents.Where (e => e.StartDate <= DateTime.Now && DateTime.Now <= e.EndDate));

			app.MapGet ("/events/upcoming", () => seed.LiveEvents.Where (e => e.StartDate > DateTime.Now));

			app.MapGet ("/events/joined", (Guid memberId) => {
				lock (gate) {
					var username = Accounts.ById (memberId)?.Username;
					return seed.LiveEvents.Where (e => seed.EventJoins.Contains (new Join (username, e.Code))).ToList ();
				}
			});

			app.MapPost ("/events/join", (JoinRequest r) => {
				lock (gate) {
					var username = Accounts.ById (r.MemberId)?.Username;
					if (username == null)
						return new { message = "NOT_A_MEMBER" };
					if (!seed.LiveEvents.Any (e => e.Code == r.EventCode))
						return new { message = "EVENT_UNKNOWN" };
					if (seed.EventJoins.Contains (new Join (username, r.EventCode)))
						return new { message = "EVENT_ALREADY_JOINED" };
					seed.EventJoins.Add (new Join (username, r.EventCode));
					return new { message = "EVENT_JOINED" };
				}
			});

			app.MapGet ("/events/images/{file}", (string file) => seed.LiveEvents.Any (e => Path.GetFileNameWithoutExtension (e.UrlEventImage) + "_adult.png" == file) ? Results.Bytes (picture, "image/png") : Results.NotFound ());

			app.MapGet ("/challenges/{id}/matches", (string id) => seed.Matches.TryGetValue (id, out var matches) ? Results.Json (matches) : Results.NotFound ());

			app.MapPost ("/purchasecodes", () => new { message = "This code is not known." });
		}
	}
}
