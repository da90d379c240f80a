/*
 * One part of the shared Model. It holds the user's Person, a MemberProfile rebuilt from the
 * signed-in identity, and helper objects created once per Model. It also keeps the training plan
 * and current game state. Server calls for sharing a result and loading a training video go
 * through ServerClient, and saved games and preferences go to NSUserDefaults. Most fields are
 * public and mutable, so any screen can change the state the others read.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using IXTADOR.IxneLio.Shared.Business.Offline;
using IXTADOR.IxneLio.Shared.Net;
using IXTADOR.IxneLio.Shared.ViewModels;
using MediaPlayer;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The finished game, the user's person and member profile, the server's score calls and the training advice.
	/// </summary>
	public partial class Model
	{
		/// <summary>
		/// Cache behind MemberProfile. It is rebuilt whenever the signed-in account's id differs
		/// from the one cached.
		/// </summary>
		MemberProfile memberProfile;

		/// <summary>
		/// Person's constructor reads NSUserDefaults, so the stored levels are loaded when the
		/// Model is created.
		/// </summary>
		public Person Person { get; } = new Person ();

		/// <summary>
		/// A new Language on every read, with Short_Name taken from BusinessInformation.Language at
		/// that moment.
		/// </summary>
		public Language CurrentLanguage => new Language { Short_Name = BusinessInformation.Language };

		public Remote Remote { get; } = new Remote ();

		public CustomApi CustomApi { get; } = new CustomApi ();

		public TranslationUtils TranslationUtils { get; } = new TranslationUtils ();

		/// <summary>What there is to share about the game that ended last.</summary>
		public ShareGameInfo ShareGameInfo { get; set; }

		/// <summary>
		/// Always starts as code 1 with description "playagainstcomputer". The property is
		/// read-only, but its fields can be changed.
		/// </summary>
		public Activity CurrentActivity { get; } = new Activity { DescriptionCode = 1, Description = "playagainstcomputer" };

		public GameSession CurrentSession { get; } = new GameSession ();

		public PlaybackControlsHelper playbackControlsHelper { get; } = new PlaybackControlsHelper ();

		/// <summary>The picture of a player shown on the result screens.</summary>
		public string Media { get; set; }

		/// <summary>The signed-in member, or null while signed out.</summary>
		public MemberProfile MemberProfile {
			get {
				// While nobody is signed in, the getter returns null and leaves the cache
				// untouched.
				var profile = UserIdentity.Instance.Profile;
				if (profile == null)
					return null;
				// The comparison uses the Id string. A different account triggers a rebuild, while
				// the same account returns the cached copy even if its nickname or email changed
				// since.
				if (memberProfile == null || memberProfile.MemberId != profile.Id.ToString ())
					memberProfile = new MemberProfile { ID = profile.Id.ToString (), MemberId = profile.Id.ToString (), FirstName = profile.Nickname, Email = profile.Email, Country = profile.CountryCode,
						Language = BusinessInformation.Language, DeviceModel = UIDevice.CurrentDevice.Model, OperatingSystemName = UIDevice.CurrentDevice.SystemName,
						OperatingSystemVersion = UIDevice.CurrentDevice.SystemVersion, AppVersion = UIApplication.SharedApplication.AppVersion () };
				return memberProfile;
			}
			// The setter replaces the cache. The getter still rebuilds it if the assigned
			// profile's MemberId differs from the signed-in id.
			set { memberProfile = value; }
		}

		public void ShowPopupAlert (string text)
		{
			// Shown over the topmost view controller, with no completion callback.
			DialogService.Instance.ShowPopupAlert (UIApplication.SharedApplication.TopViewController (), text, null);
		}

		/// <summary>
		/// Created once with the Model and returned on every access.
		/// </summary>
		public System.Net.Http.HttpMessageHandler httpResponseHandler { get; } = new System.Net.Http.HttpClientHandler ();

		/// <summary>
		/// A synchronous check wrapped in a completed Task, with no server round-trip.
		/// </summary>
		public Task<bool> CheckAuthenticationToken () => Task.FromResult (LocalDataManager.isLoggedIn ());

		public void saveOnlyLocal (LocalStorageFile localStorageFile)
		{
			// Flushes pending NSUserDefaults writes.
			NSUserDefaults.StandardUserDefaults.Synchronize ();
		}

		/// <summary>
		/// Gives the same string as ServerUtil.ServerEndPoint.
		/// </summary>
		public string BaseUrl () => ServerClient.Address.ToString ().TrimEnd ('/');

		/// <summary>Asks the server for the training video of crossReferenceForAudioVideo and plays it over the controller.</summary>
		public async void LoadSingleVideo (string url, UIViewController controller)
		{
			// Control returns to the caller at the first await, and the player appears only after
			// the server answers. The ref value is escaped and null is sent as empty, so "a b"
			// becomes "a%20b".
			var content = await ServerClient.GetAsync<JsonElement> (url + "?ref=" + Uri.EscapeDataString (crossReferenceForAudioVideo ?? ""));
			// The reply's "url" is resolved against the server address, so a relative path works
			// and an absolute one is used as it is.
			var player = new MPMoviePlayerViewController (new NSUrl (new Uri (ServerClient.Address, content.GetProperty ("url").GetString ()).ToString ()));
			controller.PresentViewController (player, true, null);
			// Playback starts after presenting, with no wait for the presentation to finish.
			player.MoviePlayer.Play ();
		}

		public async Task<ShareGameResult> ShareGameResultAndGetURL (ShareGameInfo shareGameInfo)
		{
			// Posts ShareGameInfo as JSON to games/share. A non-success status throws instead of
			// returning a result.
			return await ServerClient.PostAsync<ShareGameResult> ("games/share", shareGameInfo);
		}

		// The training plan the user follows; a plain game leaves it at its start.
		public bool in_wcp_lessons;
		public int currentLevelType;
		public int trainingLevel;
		public int trainingAlgorythm;
		public int lastWins;
		public int lastMoveCount;
		public int ratingRX;
		public string ratingSystemName = "";
		public bool AD_done, BC_done, Adv_done;
		public bool training_content_replay;
		public bool trainingPlanMode;
		public string crossReferenceForAudioVideo = "";
		public int currentMonth;
		public string groupOrClubCode = "";
		public List<int> ChessClubCountriesList = new List<int> ();
		public List<string> ChessClubNamesList = new List<string> ();
		public ChessClub chessClub = new ChessClub ();
		/// <summary>
		/// Cleared by both SaveGame and ResetShouldSaveGame.
		/// </summary>
		public bool ShouldSaveGame;
		public int CurrentGameId;

		/// <summary>
		/// Null while no ShareGameInfo has been set.
		/// </summary>
		public string CurrentGamePgn => ShareGameInfo?.Result;

		/// <summary>
		/// Static, unlike the other fields, so every Model instance shares the level behind
		/// CurrentAlgo.
		/// </summary>
		static int currentAlgo;

		/// <summary>The level of the game started last.</summary>
		public int CurrentAlgo { get => currentAlgo; set => currentAlgo = value; }

		public string GetDevice () => UIDevice.CurrentDevice.Model;

		public void WriteStringToPreference (string key, string value) => NSUserDefaults.StandardUserDefaults.SetString (value, key);

		public void LogToString (string text) => System.Diagnostics.Debug.WriteLine (text);

		public void SaveGame (int id, string pgn, bool milestone)
		{
			// The key is "SavedGame" plus the id, so id 7 becomes "SavedGame7". Saving again with
			// the same id overwrites the earlier game.
			NSUserDefaults.StandardUserDefaults.SetString (pgn, "SavedGame" + id);
			// Saving also clears the pending-save flag.
			ShouldSaveGame = false;
		}

		public void ResetShouldSaveGame () => ShouldSaveGame = false;
	}

	public class Activity
	{
		public int DescriptionCode;
		public string Description;
	}

	public class GameSession
	{
		public int Level;
	}

	public class ChessClub
	{
		public string fullclubname = "";
	}

	public class TranslationUtils
	{
		/// <summary>The phrase of a server message, or fallback for a message without one.</summary>
		public string mapServerMsg (string fallback, string message)
		{
			// Uses the message itself as the translation key, with null looked up as "".
			var phrase = BusinessInformation.GetTranslationByLanguage (message ?? "");
			// A lookup that returns the key unchanged counts as untranslated. For example, "ERR_X"
			// coming back as "ERR_X" yields fallback.
			return phrase == message ? fallback : phrase;
		}
	}
}
