using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using UIKit;
using Foundation;
using IXTADOR.IxneLio.Shared.Controller;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.iOS
{
	public static class Global
	{
		public static readonly ControllerCenter controllerCenter = new ControllerCenter();

		public class ControllerCenter
		{
			public Model Model => Model.Instance;

			public CacheManager DataCacheManager { get; } = new CacheManager();

			public ServerCall serverCall { get; } = new ServerCall();

			public async Task Buy(string pid)
			{
				await InAppPurchaseService.BuyProduct((await Model.GetProducts()).First(p => p.Pid == pid));
			}

			/// <summary>The two players of the game: the user and Rallara.</summary>
			public PlayersData ServerData { get; } = new PlayersData();

			public GameInfo GameData { get; } = new GameInfo();

			public TutorialInfo TutorialData { get; } = new TutorialInfo();

			public ShareManager ShareManager { get; } = new ShareManager();

			// The board reads its colours and pieces from the defaults when it opens.
			public void CheckBoardSelectionLookup() => NSUserDefaults.StandardUserDefaults.Synchronize();
		}

		public class PlayersData
		{
			public Model Player { get; } = new Model { Media = "Images/player.png" };

			public Model Rallara { get; } = new Model { Media = "Images/rallara.png" };
		}

		public class GameInfo
		{
			/// <summary>The user plays White.</summary>
			public int MyColor => Chess.Pieces.White;
		}

		public class TutorialInfo
		{
			public bool NoPiecesAdded;
		}

		public class ShareManager
		{
			/// <summary>The share sheet with the picture, over the screen on top.</summary>
			public Task ShowAvailableMethods(ShareGameInfo shareGameInfo, CGRect frame, UIImage image, string reason)
			{
				ShareAction.PopOver(UIApplication.SharedApplication.TopViewController(), new UIImageView(image), null);
				return Task.CompletedTask;
			}
		}

		public static class AppSetup
		{
			public static bool IS_IPAD => Utils.IPad;
		}

		/// <summary>Counts kept on the phone between sessions.</summary>
		public class CacheManager
		{
			const string UpgradedActiveHintsKey = "UpgradedActiveHints";

			public int GetUpgradedActiveHints() => (int)NSUserDefaults.StandardUserDefaults.IntForKey(UpgradedActiveHintsKey);

			public void SetUpgradedActiveHints(int count) => NSUserDefaults.StandardUserDefaults.SetInt(count, UpgradedActiveHintsKey);

			/// <summary>A picture kept on the phone under key, or null.</summary>
			public byte[] GetMediaItem(string key)
			{
				var path = Path.Combine(Model.Instance.workingDocsDir, key);
				return File.Exists(path) ? File.ReadAllBytes(path) : null;
			}

			public Task AddMediaItem(string key, byte[] data) => File.WriteAllBytesAsync(Path.Combine(Model.Instance.workingDocsDir, key), data);
		}

		public class ServerCall
		{
			/// <summary>Asks the server to give the user's hint savers back, then runs done.</summary>
			public async void ResetUpgradedActiveHint(ApiRequestType request, ApiEndPoint endPoint, Action done)
			{
				await ServerClient.PostAsync<object>(endPoint.ToString(), new { Request = request.ToString() });
				done();
			}
		}
	}
}
