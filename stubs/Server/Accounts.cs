// Stand-in for the game server's account calls: registration, password and Facebook/Twitter/Google log-in, sessions, password resets, rules and the app version check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public record RegisterRequest (string Username, string Nickname, string Password1, string Password2, string CountryCode, string Gender, int BirthMonth, int BirthYear, int RegistrationCo);

	public record ProfileRequest (string SessionToken, string Username, string Password1, string Password2, string CountryCode, string Gender, int BirthMonth, int BirthYear);

	public record LoginRequest (string Username, string Password);

	public record ThirdPartyRequest (string Provider, string Token, string Nickname);

	public record SessionRequest (string SessionToken, string Nickname);

	public record PictureRequest (string SessionToken, string Picture);

	public record ResetRequest (string UsernameOrEmail, string Culture);

	public record EmailCheckRequest (string Email, string Language, bool Send);

	public record AppVersionRequest (string CountryCode, string Gender, string SystemName, string SystemVersion, string AppVersionCode);

	public record DeviceRequest (string DeviceId, string Nickname, bool Registered);

	public record Reset (string UsernameOrEmail, string Culture, bool Found, DateTime Time);

	public static class Accounts
	{
		public class Account
		{
			public Guid Id { get; set; } = Guid.NewGuid ();
			public string Username { get; set; }
			public string Password { get; set; }
			public string Nickname { get; set; }
			public string Email { get; set; }
			public string CountryCode { get; set; }
			public string Gender { get; set; }
			public int BirthMonth { get; set; }
			public int BirthYear { get; set; }
			public string WebUsername { get; set; }
			public string BlurCheck { get; set; }
			public string Role { get; set; } = "member";
			public Dictionary<string, string> Links { get; set; } = new Dictionary<string, string> ();
			public bool ShowProfile { get; set; } = true;
		}

		/// <summary>
		/// What Facebook, Twitter or Google tell about the person a token was given to.
		/// </summary>
		public class ThirdPartyProfile
		{
			public string Provider { get; set; }
			public string Token { get; set; }
			public string ExternalId { get; set; }
			public string Name { get; set; }
			public string Email { get; set; }
			public string PictureUrl { get; set; }
		}

		public class Seed
		{
			public JsonElement Rules { get; set; }
			public JsonElement TrainingMode { get; set; }
			public int LatestVersionCode { get; set; }
			public List<string> RegisterMessages { get; set; }
			public List<Account> Accounts { get; set; }
			public List<ThirdPartyProfile> ThirdParty { get; set; }
			public List<Social.Follow> Follows { get; set; }
		}

		static readonly object gate = new object ();
		static readonly Dictionary<string, Account> sessions = new Dictionary<string, Account> ();
		static readonly Dictionary<string, string> devices = new Dictionary<string, string> ();
		static readonly List<Reset> resets = new List<Reset> ();
		static Seed seed;

		public static Seed Seeded => seed;

		public static Account BySession (string token)
		{
			lock (gate)
				return sessions.TryGetValue (token ?? "", out var account) ? account : null;
		}

		static bool Same (string a, string b) => string.Equals (a, b, StringComparison.OrdinalIgnoreCase);

		static Account Named (string name) => seed.Accounts.FirstOrDefault (a => Same (a.Username, name) || Same (a.Email, name));

		static object User (Account a) => new { a.Id, Number = seed.Accounts.IndexOf (a) + 1, a.Username, a.Nickname, a.Email, a.CountryCode, a.Gender, a.WebUsername, a.Role };

		/// <summary>
		/// The accounts, numbered from 1 in the order they were made.
		/// </summary>
		public static List<Account> All => seed.Accounts;

		public static Account ById (Guid id)
		{
			lock (gate)
				return seed.Accounts.FirstOrDefault (a => a.Id == id);
		}

		static string StartSession (Account account)
		{
			var token = Guid.NewGuid ().ToString ("N");
			sessions[token] = account;
			return token;
		}

		static string FreeUsername (string name)
		{
			var free = name;
			for (int i = 2; Named (free) != null; i++)
				free = name + i;
			return free;
		}

		public static void MapAccounts (this WebApplication app)
		{
			seed = SeedFile.Read<Seed> ();

			app.MapGet ("/rules", () => seed.Rules);

			app.MapGet ("/trainingmode", () => seed.TrainingMode);

			app.MapGet ("/messages/register", () => seed.RegisterMessages);

			app.MapPost ("/appversion", (AppVersionRequest r) => {
				int.TryParse (r.AppVersionCode, out var code);
				return new { upToDate = code >= seed.LatestVersionCode, seed.LatestVersionCode };
			});

			app.MapPost ("/accounts/register", (RegisterRequest r) => {
				lock (gate) {
					if (string.IsNullOrWhiteSpace (r.Username) || string.IsNullOrEmpty (r.Password1) || r.Password1 != r.Password2)
						return new { result = "Invalid_input", username = (string)null, password = (string)null };
					if (Named (r.Username) != null)
						return new { result = "Username_not_available", username = (string)null, password = (string)null };
					seed.Accounts.Add (new Account { Username = r.Username, Password = r.Password1, Nickname = r.Nickname, CountryCode = r.CountryCode, Gender = r.Gender, BirthMonth = r.BirthMonth, BirthYear = r.BirthYear });
					return new { result = "OK", username = r.Username, password = r.Password1 };
				}
			});

			app.MapPost ("/accounts/fastregister", (RegisterRequest r) => {
				lock (gate) {
					var account = new Account { Username = FreeUsername ("player"), Password = Guid.NewGuid ().ToString ("N").Substring (0, 8), Nickname = r.Nickname, CountryCode = r.CountryCode, Gender = r.Gender, BirthMonth = r.BirthMonth, BirthYear = r.BirthYear };
					seed.Accounts.Add (account);
					return new { result = "OK", username = account.Username, password = account.Password };
				}
			});

			app.MapPost ("/accounts/profile", (ProfileRequest r) => {
				lock (gate) {
					if (!sessions.TryGetValue (r.SessionToken ?? "", out var account) || string.IsNullOrEmpty (r.Password1) || r.Password1 != r.Password2)
						return new { result = "Invalid_input", username = (string)null, password = (string)null };
					var other = Named (r.Username);
					if (other != null && other != account)
						return new { result = "Username_not_available", username = (string)null, password = (string)null };
					account.Username = r.Username;
					account.Password = r.Password1;
					account.CountryCode = r.CountryCode;
					account.Gender = r.Gender;
					account.BirthMonth = r.BirthMonth;
					account.BirthYear = r.BirthYear;
					return new { result = "OK", username = account.Username, password = account.Password };
				}
			});

			app.MapGet ("/accounts/me", (string sessionToken) => {
				lock (gate) {
					if (!sessions.TryGetValue (sessionToken ?? "", out var a))
						return Results.Json (new { resultCode = "FAILURE" });
					return Results.Json (new { resultCode = "SUCCESS", a.Nickname, a.BirthYear, a.Email, hasProfilePic = Profiles.Pictures.ContainsKey (a.Id.ToString ()), a.CountryCode, a.BirthMonth, genderId = a.Gender, a.ShowProfile });
				}
			});

			app.MapPost ("/accounts/picture", (PictureRequest r) => {
				lock (gate) {
					if (!sessions.TryGetValue (r.SessionToken ?? "", out var a))
						return new { status = "Refused", imageQuality = 0 };
					Profiles.SetPicture (a.Id.ToString (), Convert.FromBase64String (r.Picture ?? ""));
					return new { status = "Saved", imageQuality = 100 };
				}
			});

			app.MapPost ("/accounts/login", (LoginRequest r) => {
				lock (gate) {
					var account = Named (r.Username);
					if (account == null)
						return new { result = "Unknown_user", user = (object)null, sessionToken = (string)null };
					if (account.Password != r.Password)
						return new { result = "Wrong_password", user = (object)null, sessionToken = (string)null };
					return new { result = "Logged_in", user = User (account), sessionToken = StartSession (account) };
				}
			});

			app.MapPost ("/accounts/thirdparty", (ThirdPartyRequest r) => {
				lock (gate) {
					var profile = seed.ThirdParty.FirstOrDefault (p => p.Provider == r.Provider && p.Token == r.Token);
					if (profile == null)
						return Results.Json (new { result = "LOGIN_FAILED" });
					var account = seed.Accounts.FirstOrDefault (a => a.Links.TryGetValue (r.Provider, out var id) && id == profile.ExternalId);
					var result = "LOGIN_SUCCESS";
					if (account == null) {
						var nickname = r.Nickname ?? profile.Name;
						account = new Account { Username = FreeUsername (nickname.ToLowerInvariant ()), Nickname = nickname, Email = profile.Email };
						account.Links[r.Provider] = profile.ExternalId;
						seed.Accounts.Add (account);
						result = r.Provider == "facebook" ? "FACEBOOK_ANONYMOUS_USER_REGISTERED" : "ENTER_NONEXISTANT_USERNAME";
					}
					return Results.Json (new { result, profile.ExternalId, profile.Email, profilePictureUrl = profile.PictureUrl, user = User (account), sessionToken = StartSession (account) });
				}
			});

			app.MapPost ("/accounts/session", (SessionRequest r) => {
				lock (gate) {
					if (!sessions.TryGetValue (r.SessionToken ?? "", out var account))
						return new { result = "LOGIN_FAILED" };
					return new { result = Same (account.Nickname, r.Nickname) ? "LOGIN_LOGIN_SUCCESS" : "LOGIN_LINKED_TO_DIFFERENT_USER" };
				}
			});

			app.MapPost ("/accounts/logout", (SessionRequest r) => {
				lock (gate)
					sessions.Remove (r.SessionToken ?? "");
				return new { success = true };
			});

			app.MapPost ("/accounts/resetpassword", (ResetRequest r) => {
				lock (gate) {
					var found = Named (r.UsernameOrEmail?.Trim ()) != null;
					resets.Add (new Reset (r.UsernameOrEmail, r.Culture, found, DateTime.UtcNow));
					return new { message = found ? "A link to choose a new password is on its way." : "No account has this username or e-mail.", resultObject = new { success = found } };
				}
			});

			app.MapGet ("/accounts/resetpassword", () => {
				lock (gate)
					return resets.ToList ();
			});

			app.MapPost ("/accounts/emailcheck", (EmailCheckRequest r) => new { valid = r.Email != null && r.Email.Contains ('@') });

			app.MapGet ("/blurcheck", (string sessionToken) => {
				lock (gate) {
					if (!sessions.TryGetValue (sessionToken ?? "", out var account))
						return new { resultCode = "FAILURE" };
					return new { resultCode = account.BlurCheck ?? "NOT_DESERVE_BLUR_CHECK" };
				}
			});

			app.MapPost ("/devices", (DeviceRequest r) => {
				lock (gate) {
					if (r.Registered)
						devices[r.DeviceId] = r.Nickname;
					else
						devices.Remove (r.DeviceId ?? "");
				}
				return new { success = true };
			});
		}
	}
}
