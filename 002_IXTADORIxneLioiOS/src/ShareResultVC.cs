/*
 * Shows the end-of-round share screen. ViewDidLoad picks an icon, title, message and token reward
 * from Result and the tournament state, and puts the player's profile picture or a placeholder in
 * the player image. On load, every Result other than -2 saves the sharing data and records one
 * share transaction. A Result of -2 instead starts a background localization download and builds
 * the main menu controller that ViewDidAppear presents. The Facebook and Twitter buttons build a
 * share dialog through the shop manager and record another transaction each time a share
 * completes, and the photo button opens an action sheet that hands off to the media picker.
 */
using System;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business2;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    [Register("ShareResultVC")]
    public class ShareResultVC : UIViewController
    {
        /// <summary>
        /// Created in ViewDidLoad, and its ImagePickingFinished handler dismisses the presented
        /// picker, so the action sheet handlers depend on ViewDidLoad having run first.
        /// </summary>
        private MediaPicker mediaPicker;
        private readonly UIBarButtonItem _doneButton;
        private UIActivityIndicatorView _activityIndicator;
        private UIBarButtonItem _spinner;
        /// <summary>
        /// Set by changePicture and passed to the share adapter, so a share includes the picture
        /// only when the shop manager reports that one exists.
        /// </summary>
        private bool _hasProfilePicture;
        private bool _shouldReplacePicture;
        private readonly Model _model;
        /// <summary>
        /// Set by the presenter before the view loads, because ViewDidLoad reads it only once. 0
        /// shows the loss texts, -1 the draw texts and any other value the win texts. Only a value
        /// of exactly 1 turns on the last argument of SetupShareAdapter.
        /// </summary>
        public int Result { set; private get; }
        private Task DownloadTask { set; get; }
        private UIImage _image;
        /// <summary>
        /// Non-null only between ViewDidLoad and the first ViewDidAppear of a -2 result.
        /// </summary>
        private UIViewController _menuMGC;

        public ShareResultVC(IntPtr handle)
            : base(handle)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            mediaPicker = new MediaPicker(this);
            mediaPicker.ImagePickingFinished += delegate { 
                // Dismiss the MediaPicker 
                DismissViewControllerAsync(true);
                ShowActivityIndicator();
            };

            // Every branch sets the same five things. The tournament flag swaps the title for its
            // last-round key and the message for one share text that loss, draw and win all use.
            // -2 is not caught here, so it gets the win icon and texts.
            if (Result == 0)
            {
                imgRallara.Image = UIImage.FromFile("x.png");
                lblTitle.Text = ShopManager.SharedInstance.TourneyEnded ? Helper.loc("SHARING_LAST_ROUND_TITLE_LOSS") : Helper.loc("SHARING_ROUND_LOSS_TITLE");
                changePicture();
                // The token count is read from the shop manager's end-game reward at load time.
                lblEarn.Text = StringX.FormatOnlyLargeNumber(ShopManager.SharedInstance.EndGameReward.TokenEarned, 1);
                lblText.Text = ShopManager.SharedInstance.TourneyEnded ? Helper.loc("SHARING_LAST_ROUND_SHARE_TEXT") : Helper.loc("SHARING_ROUND_LOSS_MESSAGE");
            }
            else if(Result == -1) 
            {
                imgRallara.Image = UIImage.FromFile("e.png");
                lblTitle.Text = ShopManager.SharedInstance.TourneyEnded ? Helper.loc("SHARING_LAST_ROUND_TITLE_DRAW") : Helper.loc("SHARING_ROUND_DRAW_TITLE");
                changePicture();
                lblEarn.Text = StringX.FormatOnlyLargeNumber(ShopManager.SharedInstance.EndGameReward.TokenEarned, 1);
                lblText.Text = ShopManager.SharedInstance.TourneyEnded ? Helper.loc("SHARING_LAST_ROUND_SHARE_TEXT") : Helper.loc("SHARING_ROUND_DRAW_MESSAGE");
            }
            else 
            {
                imgRallara.Image = UIImage.FromFile("check.png");
                lblTitle.Text = ShopManager.SharedInstance.TourneyEnded ? Helper.loc("SHARING_LAST_ROUND_TITLE_WIN") : Helper.loc("SHARING_ROUND_WIN_TITLE");
                changePicture();
                lblEarn.Text = StringX.FormatOnlyLargeNumber(ShopManager.SharedInstance.EndGameReward.TokenEarned, 1);
                lblText.Text = ShopManager.SharedInstance.TourneyEnded ? Helper.loc("SHARING_LAST_ROUND_SHARE_TEXT") : Helper.loc("SHARING_ROUND_WIN_MESSAGE");
            }
            
            // A finished tournament turns off constraintTell, which leaves the layout to the
            // remaining constraints.
            if (ShopManager.SharedInstance.TourneyEnded)
                constraintTell.Active = false;
            
            // A result of -2 skips saving the sharing data and the share transaction, and instead
            // starts a localization download and presents the main menu once the view has
            // appeared. Results 0, -1 and anything else get the transaction once on load.
            if (Result != -2)
            {
                SharingManager.SharedInstance.SaveSharingData();
                ShareTransaction();                
            }
            else
            {
                // The download runs on a thread-pool thread, and the outlet work goes back through
                // InvokeOnMainThread because UIKit calls belong on the main thread. Any exception
                // is caught and dropped, so a failed download shows nothing to the user and the
                // menu is still presented.
                DownloadTask = Task.Run(() =>
                {
                    try
                    {
                        BusinessProxy.LocalizationService.DownloadLocalizationData();
                        InvokeOnMainThread(() => ReleaseDesignerOutlets());
                    }
                    catch (global::System.Exception)
                    {
                        
                    }
                });
                // Loaded from the MainMenuMGC_iPhone nib in the main bundle and held until
                // ViewDidAppear.
                _menuMGC = new BaseChallengeVC("MainMenuMGC_iPhone", NSBundle.MainBundle);
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            // This runs on every appearance, so a picture changed while this screen was covered
            // shows when the screen returns.
            changePicture();
            // The main menu of a result of -2, now that this view is in the window; once.
            if (_menuMGC != null)
                PresentViewController(_menuMGC, false, null);
            _menuMGC = null;
        }

        private void changePicture()
        {
            if (ShopManager.SharedInstance.HasProfilePicture())
            {
                _hasProfilePicture = true;
                ShowActivityIndicator();
                // The stored profile picture is resized to 208 by 208 before display, and the same
                // resized image is kept in _image.
                _image = ImageProcessing.ResizeImageSoureBiggerSize(ShopManager.SharedInstance.GetProfilePicture(), 208, 208);
                imgPlayer.Image = _image;
                _hasProfilePicture = true;
                _shouldReplacePicture = false;
            }
            else
            {
                _hasProfilePicture = false;
                _shouldReplacePicture = false;
                // With no profile picture, the bundled share.png placeholder is shown and share
                // dialogs are told there is no picture.
                imgPlayer.Image = UIImage.FromFile("share.png");
            }
        }

        private void ShareTransaction()
        {
            // The transaction starts on a background task that is not awaited, so the caller
            // returns at once and neither its outcome nor an exception is seen here.
            var pointTransactionService = new PointTransactionService();
            Task.Factory.StartNew(() => pointTransactionService.Transact("usage", "share", false));
        }

        [Action("onClickFacebook:")]
        private void onClickFacebook(NSObject sender)
        {
            // The adapter receives the network name, the localized share text, whether a profile
            // picture exists, and whether Result is exactly 1.
            var shareDialog = ShopManager.SharedInstance.SetupShareAdapter("Facebook", Helper.loc("IPAD_SHARE_TWEET"), _hasProfilePicture, Result == 1);
            // needsTransaction is not read. Each completed share records one transaction, and a
            // cancelled share records none.
            shareDialog.Completed += (completed, needsTransaction) => 
            {
                if (completed)
                {
                    ShareTransaction();
                }
            };
            shareDialog.Share();  
        }

        [Action("onClickTwitter:")]
        private void onClickTwitter(NSObject sender)
        {
            // Works like the Facebook handler but passes the Twitter network name.
            var shareDialog = ShopManager.SharedInstance.SetupShareAdapter("Twitter", Helper.loc("IPAD_SHARE_TWEET"), _hasProfilePicture, Result == 1);
            shareDialog.Completed += (completed, needsTransaction) =>
            {
                if (completed)
                {
                    ShareTransaction();
                }
            };
            shareDialog.Share();  
        }

        [Action("onClickPhoto:")]
        private void onClickPhoto(NSObject sender)
        {
            ShowActionSheet();
        }

        private void ShowActionSheet()
        {
            // The actions are added as cancel, take picture and choose from album, in that order.
            // The last two reach the media picker through TakePicture and PickFromAlbum.
            var alert = UIAlertController.Create(Helper.loc("ACTION_SHEET_TITLE"), Helper.loc("ACTION_SHEET_MESSAGE"), UIAlertControllerStyle.ActionSheet);
            var cancelAction = UIAlertAction.Create(Helper.loc("ACTION_SHEET_CANCEL"), UIAlertActionStyle.Cancel, null);
            var takeAction = UIAlertAction.Create(Helper.loc("ACTION_SHEET_TAKE_PICTURE"), UIAlertActionStyle.Default, (action) => TakePicture());
            var chooseAction = UIAlertAction.Create(Helper.loc("ACTION_SHEET_CHOOSE_ALBUM"), UIAlertActionStyle.Default, (action) => PickFromAlbum());
 
            alert.AddAction(cancelAction);
            alert.AddAction(takeAction);
            alert.AddAction(chooseAction);
 
            PresentViewController(alert, true, null);
        }

        private void TakePicture()
        {
            // With no camera available the tap does nothing and no message is shown.
            if (!mediaPicker.IsCameraAvailable)
            {
                return;
            }

            mediaPicker.TakePicture();
        }

        private void PickFromAlbum()
        {
            if (!mediaPicker.IsCameraAvailable)
            {
                return;
            }

            mediaPicker.PickImage();
        }

        private void ShowActivityIndicator()
        {
        }

        private void loadResources()
        {
            btnPhoto.SetTitle(Helper.loc("SHARING_CHANGE_PICTURE"), UIControlState.Normal);
            btnPhoto.SetTitleColor(UIColor.Black, UIControlState.Normal);
        }

        /// <summary>
        /// Outlets are connected by name from the storyboard or nib. They stay null until the view
        /// loads, so ViewDidLoad is the earliest place that may set them.
        /// </summary>
        [Outlet]
        UIButton btnPhoto { get; set; }
        [Outlet]
        NSLayoutConstraint constraintTell { get; set; }
        [Outlet]
        UIImageView imgRallara { get; set; }
        [Outlet]
        UIImageView imgPlayer { get; set; }
        [Outlet]
        UILabel lblEarn { get; set; }
        [Outlet]
        UILabel lblTell { get; set; }
        [Outlet]
        UILabel lblText { get; set; }
        [Outlet]
        UILabel lblTitle { get; set; }

        private void ReleaseDesignerOutlets()
        {

        }
    }
}
