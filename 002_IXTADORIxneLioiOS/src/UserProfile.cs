/*
 * Data holders for a registered user's credentials, plus the static KeyStorage tree of user,
 * product, profile, game, option and app values. In KeyStorage, UserId and the authentication
 * Token are read live from LocalDataManager.UserInMemory. The other getter-only properties have no
 * initializer, so they return null, false or 0.
 */
using System.Collections.Generic;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.iOS.MobileServices;
using IXTADOR.IxneLio.Shared.Services;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	public class Authentication
	{
		public Authentication () { }

		public Authentication (string authId, string token)
		{
			AuthId = authId;
			Token = token;
		}

		public string AuthId { get; set; }

		public string Token { get; set; }

		public string ExpireDate { get; set; }
	}

	public class RegisteredUser
	{
		public LoginAndRegisterService LoginAndRegisterService;

		public RegisteredUser(string userId, string authId, string token)
		{
			UserId = userId;
			// The constructor always builds a new Authentication, whose ExpireDate stays null.
			Authentication = new Authentication(authId, token);
		}

		public string UserId { get; set; }

		public Authentication Authentication { get; set; }

		public void SetUserToken () { }
	}

	public static class KeyStorage
	{
		public static class User
		{
			public static string CurrentUserId = null;

			public static bool IsUser { get; }

			/// <summary>
			/// ToString runs on the in-memory user's Id at each access, so the value follows that
			/// user and requires UserInMemory to be set.
			/// </summary>
			public static string UserId => LocalDataManager.UserInMemory.Id.ToString ();

			public static string LoginType { get; }

			public static string Nickname { get; }

			public static string Username { get; }

			public static string Password { get; }

			public static string Email { get; }

			public static bool LoggedIn { get; }

			public static bool Public { get; }

			/// <summary>
			/// This static class differs from the instance Authentication type above; inside
			/// KeyStorage.User, the name refers to this one.
			/// </summary>
			public static class Authentication
			{
				public static string AuthId { get; }

				/// <summary>
				/// Read from the in-memory user's SessionToken on every access.
				/// </summary>
				public static string Token => LocalDataManager.UserInMemory.SessionToken;

				public static string ExpireDate { get; }
			}

			public static void Clear() { }
		}

		public static class Products
		{
			static Dictionary<string, int> productPriceCounter = new Dictionary<string, int>();

			public static void ClearPurchaseInfo() { }
			public static void ClearMana() { }

			public static void ResetMagnometerState() { }

			public static void RestoreStarterPack() { }
		}

		public static class Profile
		{
			public static void Clear() { }
		}

		public static class Game
		{
			public static string RunningGame { get; }

			public static int ComputerColor { get; }

			public static int CurrentLevel { get; }
		}

		public static class Options
		{
			public static string Language { get; }
		}

		public static class App
		{
			/// <summary>
			/// Count has only a setter with an empty body, so assigned values are discarded and
			/// cannot be read back.
			/// </summary>
			public static string Count { set {} }
		}
	}
}
