namespace IXTADOR.IxneLio.iOS
{
	using System;
	using CoreGraphics;
	using Foundation;
	using IXTADOR.IxneLio.Shared;
	using IXTADOR.IxneLio.Shared.Business;
	using IXTADOR.IxneLio.Shared.Business.CustomApi;
	using IXTADOR.IxneLio.Shared.Business.ViewObjects;
	using IXTADOR.IxneLio.Shared.Controller;
	using System.Drawing;
	using System.Linq;
	using System.Net;
	using System.Net.Http;
	using System.Threading.Tasks;
	using UIKit;

	[Register("WinVC")]
	public partial class WinVC : UIViewController
	{
		private Model model;
		private ShareGameInfo shareGameInfo;

		private UIImage image;
		private bool shouldGameBeSaved;
		private bool showReplayButton;

		public WinVC(IntPtr handle) : base(handle)
		{
		}

		private Task DownloadTask { get; set; }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			this.NavigationController.NavigationBar.SetBackgroundImage(null, UIBarMetrics.Default);
		}

		public override void ViewDidAppear(bool animated)
		{
			loadResources();
		}

		[Action("onClickButton1:")]
		private void onClickButton1(NSObject sender)
		{
			doPlayAgain();
		}

		[Action("onClickButton2:")]
		private async void onClickButton2(NSObject sender)
		{
			
#if FULL_RELEASE
			// evaluate
			if (!Utils.IsConnected())
			{
				return;
			}
			var modelData = model.evaluatedGameData[model.evalRequestID];

			if (modelData != null && modelData.Where(i => i.Level > 0).Any())
			{
				string blunders = modelData.blunderDescription;

				if (blunders.Length != 0)
				{
					var dialog = new CustomAlertViewController(GameStrings.Get("TAGS_YOUR_WEAKNESSES"), blunders, new string[] { GameStrings.Get("OKAY") });
					dialog.show(this, null);
				}
			}
			else
			{
				await model.ConnectToServer(ApiRequestType.EvaluatedGame, ApiEndPoint.GetEvaluatedGame);
			}
			
#else
			doPlayAgain();
#endif
		}

		[Action("onClickButton3:")]
		private void onClickButton3(NSObject sender)
		{
			BeginDownloadingImage(shareGameInfo.mediaPath);
			this.DownloadTask.ContinueWith(async prevTask =>
			{
				byte[] data = Global.controllerCenter.DataCacheManager.GetMediaItem(mediaPathMaker.GameshareThumbnail());
				if (data != null)
				{
					InvokeOnMainThread(delegate ()
					{
						image = UIImage.LoadFromData(NSData.FromArray(data));
					});
					await Global.controllerCenter.ShareManager.ShowAvailableMethods(shareGameInfo, new CGRect(0, this.OverlayView.Frame.Height - 60, this.OverlayView.Frame.Width, 60), image, "winVC: sharebutton pressed");
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void doPlayAgain()
		{
			Global.controllerCenter.CheckBoardSelectionLookup();
			UINavigationController controller = (UINavigationController)this.Storyboard.InstantiateViewController("navControllerTutorialBoard");
			this.PresentViewController(controller, true, null);
			controller = null;
		}

		private void loadResources()
		{
			this.OverlayView.AddSubview(this.imgPlayer);
			this.OverlayView.AddSubview(this.imgRallara);
			this.OverlayView.BackgroundColor = UIColor.Clear;
			
			Model player = Global.controllerCenter.ServerData.Player;
			Model rallara = Global.controllerCenter.ServerData.Rallara;

			if (GameViewComponents.IsPlayerSide(Global.controllerCenter.GameData.MyColor))
			{
				this.imgPlayer.Image = GetImage(player.Media);
				this.imgRallara.Image = GetImage(rallara.Media);
			}
			else
			{
				this.imgPlayer.Image = GetImage(rallara.Media);
				this.imgRallara.Image = GetImage(player.Media);
			}

			if (this.showReplayButton)
			{
				this.lblTitle.Text = GameStrings.Get("CHALLENGE_COMPLETE");

				if (Global.controllerCenter.TutorialData.NoPiecesAdded)
				{
					this.lblText.Text = GameStrings.Get("GAME_COMPLETED_NO_PIECES_2");
				}
				else
				{
					this.lblText.Text = GameStrings.Get("GAME_COMPLETED_2");
				}

				this.btn1.SetTitle(GameStrings.Get(this.shouldGameBeSaved ? "SAVE_REPLAY" : "REPLAY_GAME"), UIControlState.Normal);
				this.btn2.SetTitle(GameStrings.Get("CODE_ANALYSIS"), UIControlState.Normal);

				if (this.image != null)
				{
					this.btn3.SetTitle(GameStrings.Get("SHARE"), UIControlState.Normal);
				}
				else
				{
					this.btn3.Hidden = true;
				}
			}
			else
			{
				WinRest wr = GameViewComponents.getRestStateForPlayer(GameViewComponents.GM_WIN, Global.controllerCenter.GameData.MyColor);
				this.lblTitle.Text = wr.Title;
				this.lblText.Text = wr.RestString;

				this.btn1.SetTitle(GameStrings.Get(this.shouldGameBeSaved ? "SAVE_REPLAY" : "REPLAY_GAME"), UIControlState.Normal);
				this.btn2.SetTitle(GameStrings.Get("CODE_ANALYSIS"), UIControlState.Normal);

				if (this.image != null)
				{
					this.btn3.SetTitle(GameStrings.Get("SHARE"), UIControlState.Normal);
				}
				else
				{
					this.btn3.Hidden = true;
				}
			}
		}

		private void BeginDownloadingImage(string media)
		{
			this.DownloadTask = Task.Run(async () =>
			{
				byte[] data = Global.controllerCenter.DataCacheManager.GetMediaItem(media);
				if (data == null)
				{
					data = Global.controllerCenter.DataCacheManager.GetMediaItem(mediaPathMaker.GameshareThumbnail());
				}

				if (data == null)
				{
					CrossMW.IxneLio.Device.ImageResizer ir = new CrossMW.IxneLio.Device.ImageResizer();
					data = await ir.ResizeImage((media.StartsWith("http") ?
						(await Network.GetMediaFromWeb(media)) :
						(CrossMW.IxneLio.Files.get_file_data(media))),
						 320, 352);

					await Global.controllerCenter.DataCacheManager.AddMediaItem(mediaPathMaker.GameshareThumbnail(), data);
				}
			});
		}

		UIImage GetImage(string media) => UIImage.FromBundle(media);

		[Outlet]
		UIView OverlayView { get; set; }

		[Outlet]
		UIButton btn1 { get; set; }

		[Outlet]
		UIButton btn2 { get; set; }

		[Outlet]
		UIButton btn3 { get; set; }

		[Outlet]
		UIImageView imgRallara { get; set; }

		[Outlet]
		UIImageView imgPlayer { get; set; }

		[Outlet]
		UILabel lblText { get; set; }

		[Outlet]
		UILabel lblTitle { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (btn1 != null)
			{
				btn1.Dispose();
				btn1 = null;
			}
			if (btn2 != null)
			{
				btn2.Dispose();
				btn2 = null;
			}
			if (btn3 != null)
			{
				btn3.Dispose();
				btn3 = null;
			}
			if (imgRallara != null)
			{
				imgRallara.Dispose();
				imgRallara = null;
			}
			if (imgPlayer != null)
			{
				imgPlayer.Dispose();
				imgPlayer = null;
			}
			if (lblText != null)
			{
				lblText.Dispose();
				lblText = null;
			}
			if (lblTitle != null)
			{
				lblTitle.Dispose();
				lblTitle = null;
			}
		}

		private static void showDL()
		{
			Network.ShowDownloadingMessage();
		}

		void DownloadProgressCallback(object sender, EventArgs e)
		{
			var progress = e as DownloadProgressChangedEventArgs;
			if (progress != null)
			{
				Network.UpdateDownloadPercentage(progress.BytesReceived, progress.TotalBytesToReceive);
			}
		}
	}
}
