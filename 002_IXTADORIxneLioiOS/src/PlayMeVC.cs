/*
 * Runs the play menu. ViewDidLoad styles the three buttons and titles them from
 * BusinessInformation translations, and ViewWillAppear hides the navigation bar each time. When
 * the user is logged in, a saved LEVEL above 0 presents PlayAndWinVC on the first appearance. Play
 * Live, for logged-in premium users, asks BlurCheckService first and then offers a level menu or
 * starts online level 1. Play starts offline level 1, and Continue asks LevelService for the saved
 * level and presents either the game or a failure alert.
 */
using System;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.iOS.Views;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Business2;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    [Register("PlayMeVC")]
    public class PlayMeVC : UIViewController
    {
        private Model model;
        /// <summary>
        /// Kept per instance, so a new PlayMeVC can open the saved level again.
        /// </summary>
        private bool savedLevelOpened;

        public PlayMeVC(IntPtr handle) : base(handle)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.BackgroundColor = ColorHelper.UIColorFromRGB(ColorHelper.BlackAlt);
            btnPlayLive.PersonalizeControls();
            btnContinue.PersonalizeControls();
            btnPlay.PersonalizeControls();
            loadResources();
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            if (Utils.IsLogged())
            {
                var defaults = NSUserDefaults.StandardUserDefaults;
                // A saved LEVEL above 0 opens the game screen at once the first time this view
                // appears while logged in; back from that game, the menu stays.
                if (defaults.IntForKey("LEVEL") > 0 && !savedLevelOpened)
                {
                        savedLevelOpened = true;
                        var playGameVC = this.Storyboard.InstantiateViewController("PlayAndWinVC") as PlayAndWinVC;
                        PresentViewController(playGameVC, true, null);
                }
            }
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            // hide the navigation bar
            NavigationController.SetNavigationBarHidden(true, animated);
        }

        /// <summary>
        /// With &amp;, both IsLogged and IsPremium are called; if either is false, the tap does
        /// nothing. The menu's fourth entry passes 0 to Utils.OnlineGame.
        /// </summary>
        [Action("onClickPlayLive:")]
        void onClickPlayLive(NSObject sender)
        {
            Action chooseLevel = () =>
            {
                var alertCOntrol = new AlertTableViewController(this);
                var actions = new AlertAction[]
                {
                    AlertAction.Create("Level 1", AlertActionType.Default, (a) => Utils.OnlineGame(1)),
                    AlertAction.Create("Level 2", AlertActionType.Default, (a) => Utils.OnlineGame(2)),
                    AlertAction.Create("Level 3", AlertActionType.Default, (a) => Utils.OnlineGame(3)),
                    AlertAction.Create("Choose Level", AlertActionType.Default, (a) => Utils.OnlineGame(0))
                };
                alertCOntrol.ShowAsync(string.Empty, string.Empty, actions);
            };

            if (Utils.IsLogged() & Utils.IsPremium())
            {
                // The blur check runs on a pool thread; the level menu and the games go to the
                // main thread themselves.
                Task.Factory.StartNew(async () =>
                {
                    var service = ChessApp.GetInstance<BlurCheckService>();
                    var blur = await service.GetBlurCheckCustomAPI();

                    // Only SUCCESS shows the level menu; every other code, NOT_DESERVE_BLUR_CHECK
                    // included, starts online level 1.
                    if (blur.ResultCode == ReturnCode.SUCCESS)
                        chooseLevel();

                    else if (blur.ResultCode == IXTADOR.IxneLio.Shared.Business.ReturnResults.ReturnCode.NOT_DESERVE_BLUR_CHECK)
                        Utils.OnlineGame(1);

                    else
                        Utils.OnlineGame(1);
                });
            }
        }

        [Action("onClickPlay:")]
        void onClickPlay(NSObject sender)
        {
            Utils.OfflineGame(1);
        }

        [Action("onClickContinue:")]
        void onClickContinue(NSObject sender)
        {
            OnGetOfflineLevel(sender);
        }

        /// <summary>
        /// The button titles come from translation keys.
        /// </summary>
        private void loadResources()
        {
            btnPlayLive.SetTitle(BusinessInformation.GetTranslationByLanguage("PLAYME_BUTTON_PLAYLIVE"), UIControlState.Normal);
            btnPlay.SetTitle(BusinessInformation.GetTranslationByLanguage("PLAYME_BUTTON_PLAY"), UIControlState.Normal);
            btnContinue.SetTitle(BusinessInformation.GetTranslationByLanguage("PLAYME_BUTTON_CONTINUE"), UIControlState.Normal);
        }

        #region Outlets
        [Outlet]
        UIButton btnContinue { get; set; }


        [Outlet]
        UIButton btnPlay { get; set; }


        [Outlet]
        UIButton btnPlayLive { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnContinue != null)
            {
                btnContinue.Dispose();
                btnContinue = null;
            }
            if (btnPlay != null)
            {
                btnPlay.Dispose();
                btnPlay = null;
            }
            if (btnPlayLive != null)
            {
                btnPlayLive.Dispose();
                btnPlayLive = null;
            }
        }
        #endregion

        /// <summary>
        /// Asks LevelService for the level stored under LEVEL (0 when unset, as IntForKey returns)
        /// together with the login state. Success with at least one level shows the navigation bar
        /// again, which ViewWillAppear hid, and presents the game; any other outcome presents the
        /// failure alert.
        /// </summary>
        public async void OnGetOfflineLevel(NSObject sender)
        {
            var defaults = NSUserDefaults.StandardUserDefaults;
            var service = ChessApp.GetInstance<LevelService>();

                var response = await service.GetLevel(defaults.IntForKey("LEVEL"), Utils.IsLogged());

            if (response.ResultCode == ReturnCode.SUCCESS && response.Levels.Count > 0)
            {
				NavigationController.SetNavigationBarHidden(false, true);
                var playGameVC = this.Storyboard.InstantiateViewController("PlayAndWinVC") as PlayAndWinVC;
                PresentViewController(playGameVC, true, null);
            }

            else
            {
                PresentViewController(new AlertView("failmessage", "onlinechecktitle", this), true, null);
            }
        }

        /// <summary>
        /// Notification form of the handler. The cast picks the NSObject overload; a bare null
        /// would bind to this more specific NSNotification overload and call itself.
        /// </summary>
        void OnGetOfflineLevel(Foundation.NSNotification notification)
        {
            OnGetOfflineLevel((NSObject)null);
        }
    }
}
