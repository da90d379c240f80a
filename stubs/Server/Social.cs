// Stand-in for the game server's social calls: who follows whom, follow requests, player search and the bell notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public record StatusRequest (string Token, string UserId, string Status, string Table);

	public record BellRequest (string Token, string TargetId);

	public static class Social
	{
		/// <summary>
		/// Follower follows Followed; Status is "Following", or "Pending" while Followed has not approved.
		/// </summary>
		public class Follow
		{
			public string Follower { get; set; }
			public string Followed { get; set; }
			public string Status { get; set; }
		}

		class Note
		{
			public string Id = Guid.NewGuid ().ToString ("N");
			public Follow Request;
			public string Action = "Pending";
			public DateTime Time = DateTime.UtcNow;
			public bool Read;
		}

		static readonly object gate = new object ();
		static readonly List<Note> notes = new List<Note> ();

		static List<Follow> Follows => Accounts.Seeded.Follows;

		static Accounts.Account Player (string name) => Accounts.Seeded.Accounts.FirstOrDefault (a => a.Username == name || a.Id.ToString () == name);

		static Follow Find (string follower, string followed) => Follows.FirstOrDefault (f => f.Follower == follower && f.Followed == followed);

		static object Row (Accounts.Account me, Accounts.Account other) => new {
			userId = other.Id.ToString (), nickname = other.Nickname ?? other.Username, status = Find (me.Username, other.Username)?.Status ?? "None", @private = !other.ShowProfile
		};

		static IResult Answer (string token, Func<Accounts.Account, object> answer)
		{
			var me = Accounts.BySession (token);
			if (me == null)
				return Results.Unauthorized ();
			lock (gate)
				return Results.Json (answer (me));
		}

		static Note Ask (Follow follow)
		{
			var note = new Note { Request = follow };
			notes.Add (note);
			return note;
		}

		public static void MapSocial (this WebApplication app)
		{
			foreach (var f in Follows.Where (f => f.Status == "Pending"))
				Ask (f);

			app.MapGet ("/connections", (string token) => Answer (token, me => {
				var others = Accounts.Seeded.Accounts.Where (a => a != me).ToList ();
				var following = others.Where (o => Find (me.Username, o.Username) != null).ToList ();
				return new {
					followers = others.Where (o => Find (o.Username, me.Username)?.Status == "Following").Select (o => Row (me, o)),
					following = following.Select (o => Row (me, o)),
					suggestions = others.Except (following).Where (o => Find (o.Username, me.Username) == null).Select (o => Row (me, o)),
				};
			}));

			app.MapGet ("/users/search", (string token, string text) => Answer (token, me => new {
				users = Accounts.Seeded.Accounts.Where (a => a != me && !Profiles.Blocked (a.Username, me.Username) && (a.Username + " " + a.Nickname).Contains (text ?? "", StringComparison.OrdinalIgnoreCase)).Select (o => Row (me, o))
			}));

			// None stops following; Pending asks to follow, which a player showing the profile takes at once and another one is asked in the bell.
			// From a profile: ACCEPTED follows or befriends (table IS_FRIEND), any other capitalised status ends it or takes the request back.
			app.MapPost ("/connections/status", (StatusRequest r) => Answer (r.Token, me => {
				var other = Player (r.UserId);
				if (other == null || other == me)
					return new { status = "Exception" };
				if (Profiles.Blocked (other.Username, me.Username))
					return new { status = "Exception" };
				if (r.Table == "IS_FRIEND") {
					if (r.Status == "ACCEPTED")
						Profiles.Friends.Add ((me.Username, other.Username));
					else
						Profiles.Friends.Remove ((me.Username, other.Username));
					return new { status = "Success" };
				}
				r = r with { Status = r.Status == "ACCEPTED" ? "Pending" : r.Status != null && r.Status == r.Status.ToUpperInvariant () ? "None" : r.Status };
				var follow = Find (me.Username, other.Username);
				if (r.Status == "None" && follow != null)
					Follows.Remove (follow);
				else if (r.Status == "Pending" && follow == null) {
					follow = new Follow { Follower = me.Username, Followed = other.Username, Status = other.ShowProfile ? "Following" : "Pending" };
					Follows.Add (follow);
					if (!other.ShowProfile)
						Ask (follow);
				}
				return new { status = "Success" };
			}));

			app.MapGet ("/bell/count", (string token) => Answer (token, me => new {
				count = notes.Count (n => n.Request.Followed == me.Username && !n.Read), timestamp = DateTime.UtcNow
			}));

			app.MapGet ("/bell", (string token) => Answer (token, me => {
				var mine = notes.Where (n => n.Request.Followed == me.Username).OrderByDescending (n => n.Time).ToList ();
				mine.ForEach (n => n.Read = true);
				return new {
					fetchTime = DateTime.UtcNow,
					notifications = mine.Select (n => new { data = new { targetId = n.Id, action = n.Action, sender = new { id = Player (n.Request.Follower).Id.ToString (), nickname = Player (n.Request.Follower).Nickname } }, time = n.Time })
				};
			}));

			// Accept lets the asker follow; dismiss refuses; change takes a dismissed request back to pending, or dismisses one.
			app.MapPost ("/bell/{answer}", (string answer, BellRequest r) => Answer (r.Token, me => {
				var note = notes.FirstOrDefault (n => n.Id == r.TargetId && n.Request.Followed == me.Username);
				if (note == null)
					return new { data = (object)null };
				if (answer == "change")
					answer = note.Action == "Dismissed" ? "pending" : "dismiss";
				Follows.Remove (note.Request);
				note.Request.Status = answer == "accept" ? "Following" : "Pending";
				if (answer != "dismiss")
					Follows.Add (note.Request);
				note.Action = answer == "accept" ? "Approved" : answer == "dismiss" ? "Dismissed" : "Pending";
				return new { data = (object)new { action = note.Action } };
			}));
		}
	}
}
