using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.Platform;
using IXTADOR.IxneLio.Shared.Net;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class Model
	{
		static readonly string sessionId = Guid.NewGuid ().ToString ();
		static TrainingItemVO trainingModeResult;

		public static Model Instance { get; } = new Model ();

		/// <summary>True while the game in play needs no connection.</summary>
		public static bool Offline;

		public string workingDocsDir = NSSearchPath.GetDirectories (NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User)[0];

		public CacheHandler CacheHandler { get; } = new CacheHandler ();

		public Guid UserId => LocalDataManager.UserInMemory.Id;

		public string GetSessionId () => sessionId;

		/// <summary>
		/// The tab of the scores screen shown: its highscores or the user's statistics.
		/// </summary>
		public int CurrentCategory { get; set; }

		/// <summary>
		/// Loads the local storage file into memory, then runs onLoaded.
		/// </summary>
		public void getLocalStorage (Action onLoaded)
		{
			getData ();
			onLoaded ();
		}

		/// <summary>
		/// The in-memory copy of the local storage file, loaded on first use.
		/// </summary>
		public object getData ()
		{
			if (LocalDataManager.LocalDataWrapper == null && Utility.isLocalStorageFileAvailable ())
				Utility.RefreshMemoryDb ();
			return LocalDataManager.LocalDataWrapper;
		}

		public void SaveLanguage (string shortName, Action onSaved)
		{
			BusinessInformation.Language = shortName;
			onSaved ();
		}

		public object getTrainingModeResultFromService () => trainingModeResult;

		/// <summary>
		/// Asks the server for the training-mode item; without an answer (no connection) onDone is not run.
		/// </summary>
		public async void getTrainingModeResult (Action onDone)
		{
			try {
				trainingModeResult = await ServerClient.GetAsync<TrainingItemVO> ("trainingmode");
			} catch (HttpRequestException) {
				return;
			}
			SaveTrainingModeItem (trainingModeResult);
			onDone ();
		}

		public void SaveTrainingModeItem (TrainingItemVO item)
		{
			NSUserDefaults.StandardUserDefaults.SetString (item?.ProductId, "TrainingModeItem");
		}

		/// <summary>"#000000" for both colours means the board's own colours and pieces.</summary>
		public string BoardDarkColor => NSUserDefaults.StandardUserDefaults.StringForKey ("BoardDarkColor") ?? "#000000";

		public string BoardLightColor => NSUserDefaults.StandardUserDefaults.StringForKey ("BoardLightColor") ?? "#000000";

		public string BoardPrefix {
			get { return NSUserDefaults.StandardUserDefaults.StringForKey ("BoardPrefix") ?? "b"; }
			set { NSUserDefaults.StandardUserDefaults.SetString (value, "BoardPrefix"); }
		}

		public UIUserInterfaceStyle UserInterfaceStyle { get; set; }

		public string NickName => NSUserDefaults.StandardUserDefaults.StringForKey ("NickName");

		/// <summary>The signed-in user, or null.</summary>
		public UserInfo UserInfo => LocalDataManager.isLoggedIn () ? new UserInfo { Name = LocalDataManager.UserInMemory.Username, Email = Shared.ViewModels.UserIdentity.Instance.Profile?.Email, AccessToken = LocalDataManager.UserInMemory.SessionToken } : null;

		public bool CorrectAngleBrackets { get; set; }

		public int Visits { get; set; }

		public int DefaultQuest { get; set; }

		public UnownedPlayerRank UnownedRankIndex { get; set; } = UnownedPlayerRank.None;

		public int ProgressPoints => (int)NSUserDefaults.StandardUserDefaults.IntForKey ("ProgressPoints");

		public void AddProgressPoints (int points)
		{
			NSUserDefaults.StandardUserDefaults.SetInt (ProgressPoints + points, "ProgressPoints");
		}

		public void MakeMoveSound ()
		{
			Platform.S.LoadSystemSound ("move.wav").PlaySystemSound ();
		}

		/// <summary>The moves of the game in which the user last asked for a hint.</summary>
		public object HintedGame { get; private set; }

		public void HintMove (object playedGame)
		{
			HintedGame = playedGame;
		}

		public void StopActivityIndicator ()
		{
			UIApplication.SharedApplication.NetworkActivityIndicatorVisible = false;
		}

		/// <summary>The colour of a "#rrggbb" text.</summary>
		public UIColor ToColor (string hex)
		{
			int rgb = int.Parse (hex.TrimStart ('#'), NumberStyles.HexNumber);
			return UIColor.FromRGB ((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
		}

		public int TotalNumOfActiveHintsWithUpgrade { get; set; }

		public void UpdateHintsSaverBadge (int count, Action onUpdated)
		{
			TotalNumOfActiveHintsWithUpgrade = count;
			onUpdated ();
		}
	}

	public class UserInfo
	{
		public string Name;

		public string Email;

		public string AccessToken;
	}
}
