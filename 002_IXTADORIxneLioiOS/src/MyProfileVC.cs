/*
 * Loads the user's profile into an editing screen and keeps its error icons in step with the
 * fields. ViewDidLoad styles the controls, creates the Model and the MediaPicker, and starts
 * StartLoading, which asks UserService for the profile. UpdateUIwithProfileResult then fills the
 * text fields on the main thread, awaits the model's lists, and lets the four Refresh methods set
 * the choice button titles; each of those is guarded by a flag that StartLoading raises.
 * TextChanged recomputes every error icon from the current field texts and button titles, and it
 * runs after each of those updates. The choice buttons push a RegisterFormVC with the current
 * titles, and the camera action offers camera or album through MediaPicker. While loading, the
 * navigation bar's right button is swapped for a spinner and kept in _spinner until it is put
 * back.
 */
using System;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.iOS.Views;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    [Register("MyProfileVC")]
    public class MyProfileVC : UIViewController
    {
        /// <summary>
        /// Created on the first ShowActivityIndicator call and reused by later calls.
        /// </summary>
        UIActivityIndicatorView _activityIndicator;
        /// <summary>
        /// Holds the right bar button that ShowActivityIndicator replaced, so HideActivityIndicator
        /// can put it back; it is null once the button has been restored.
        /// </summary>
        UIBarButtonItem _spinner;
        MediaPicker mediaPicker;
        /// <summary>
        /// Scheduler for the synchronization context that is current when this controller is
        /// constructed.
        /// </summary>
        private readonly TaskScheduler _ui = TaskScheduler.FromCurrentSynchronizationContext();

        /// <summary>
        /// StartLoading sets all four flags together; each Refresh method clears its own flag, so
        /// each title is set once per load.
        /// </summary>
        private bool _gettingCountry;
        private bool _gettingGender;
        private bool _gettingMonth;
        private bool _gettingPrivacy;
        private bool _allowSave;

        /// <summary>
        /// Copied from the profile result on a successful load.
        /// </summary>
        private bool _hasProfilePicture;
        const int ServiceRequestDelayMilliseconds = 500;

        /// <summary>
        /// Created in ViewDidLoad; after LoadInformations, its Selected entries supply the choice
        /// button titles.
        /// </summary>
        Model _model;

        public MyProfileVC(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Write-only: stores the time of day, in milliseconds, in txtNickname.Tag. The write is
        /// posted to the main thread, so the Tag changes after the setter returns. For 12:30:05.250
        /// the Tag becomes 45005250; the date is dropped, so the value starts again from 0 at
        /// midnight.
        /// </summary>
        private DateTime LastTimeTypeNickName
        {
            set { BeginInvokeOnMainThread(() => { txtNickname.Tag = (nint)Convert.ToInt64(value.TimeOfDay.TotalMilliseconds); }); }
        }

        /// <summary>
        /// Same as LastTimeTypeNickName, but stamps txtEmail.Tag.
        /// </summary>
        private DateTime LastTimeTypeEmail
        {
            set { BeginInvokeOnMainThread(() => { txtEmail.Tag = (nint)Convert.ToInt64(value.TimeOfDay.TotalMilliseconds); }); }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.BackgroundColor = ColorHelper.UIColorFromRGB(ColorHelper.BlackAlt);
            btnCountry.PersonalizeControls();
            btnGender.PersonalizeControls();
            btnMonth.PersonalizeControls();
            btnPrivacy.PersonalizeControls();
            photo.Layer.MasksToBounds = true;
            // With MasksToBounds, a radius of half the width clips a square view to a circle: a
            // 100-point frame gives a radius of 50. The frame is read here, at load time.
            photo.Layer.CornerRadius = photo.Frame.Width / 2;
            photo.PersonalizeRoundControl();
            // _model and mediaPicker must exist before StartLoading runs, because its result
            // handler awaits the model.
            _model = new Model();
            mediaPicker = new MediaPicker(this, photo);

            // The arguments are ignored; this first pass shows the error icons for the still-empty
            // fields before any data arrives.
            TextChanged(null, null);
            // StartLoading is async void, so ViewDidLoad does not wait for the profile; the lines
            // below run before it returns.
            StartLoading();
            LastTimeTypeNickName = DateTime.Now;
            LastTimeTypeEmail = DateTime.Now;

            _allowSave = true;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Each appearance starts a new one-second wait before the placeholder check.
            EaseInProfile();
        }

        /// <summary>
        /// Saves the current right button in _spinner, then shows the indicator in its place. Any
        /// exception is swallowed, so a failure leaves the bar as it was at that point.
        /// </summary>
        private void ShowActivityIndicator()
        {
            try
            {
                _spinner = this.NavigationItem.RightBarButtonItem;
                if (_activityIndicator == null)
                {
                    _activityIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.White);
                    _activityIndicator.Frame = new CGRect(0, 0, 20, 20);
                }

                this.NavigationItem.SetRightBarButtonItem(new UIBarButtonItem(_activityIndicator), true);
                _activityIndicator.StartAnimating();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Puts back the button saved by ShowActivityIndicator while the indicator is shown, and
        /// clears the saved reference; a second call leaves the right button as it is.
        /// </summary>
        private void HideActivityIndicator()
        {
            try
            {
                if (this.NavigationItem.RightBarButtonItem?.CustomView == _activityIndicator)
                    this.NavigationItem.SetRightBarButtonItem(_spinner, true);
                _spinner = null;
                // Stopping runs whether or not the button was put back; if no indicator was ever
                // created, the exception lands in the empty catch.
                _activityIndicator.StopAnimating();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fetches the profile and hands it to UpdateUIwithProfileResult. An exception from the
        /// service only goes to debug output.
        /// </summary>
        async void StartLoading()
        {
            try
            {
                ShowActivityIndicator();
                // Raised before the request, so each Refresh method applies its title once after
                // this load.
                _gettingCountry = _gettingGender = _gettingMonth = _gettingPrivacy = true;

                var service = ChessApp.GetInstance<UserService>();
                var result = await service.GetProfile();

                UpdateUIwithProfileResult(result);
                // On success this is the second hide call, since UpdateUIwithProfileResult also
                // hides the indicator; the saved button is already back and stays.
                HideActivityIndicator();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }

        /// <summary>
        /// Handles the service result on the main thread. InvokeOnMainThread returns once the async
        /// lambda reaches its first await, so the rest (the Refresh calls, hiding the indicator,
        /// the alert) runs later. Any code other than SUCCESS, or any exception inside, sets
        /// errorLoading and shows the failure alert; the spinner is hidden in both cases.
        /// </summary>
        void UpdateUIwithProfileResult(ProfileResult result)
        {
            var errorLoading = false;
            this.InvokeOnMainThread(async () =>
            {
                try
                {

                    switch (result.ResultCode)
                    {
                        case ReturnCode.SUCCESS:
                            txtNickname.Text = result.Nickname;
                            // A year of 0 is shown as empty, so TextChanged keeps the year error
                            // icon; 1985 gives "1985", which has four characters and hides it.
                            txtYear.Text = (result.BirthYear == 0 ? "" : result.BirthYear.ToString());
                            txtEmail.Text = result.Email;
                            _hasProfilePicture = result.HasProfilePic;
                            // The profile email is also stored in ChessApp.MyEmail; Refresh below
                            // may change the field but not this value.
                            ChessApp.MyEmail = result.Email;

                            // The Refresh calls read _model's Selected entries, so they must come
                            // after this await.
                            await _model.LoadInformations(result.CountryCode, result.BirthMonth, result.GenderId, result.ShowProfile);
                            RefreshBirthMonth();
                            RefreshCountry();
                            RefreshGender();
                            RefreshPrivacy();
                            Refresh();
                            // TextChanged ignores these sender arguments; the calls recheck all
                            // icons after Refresh may have changed the email.
                            TextChanged(txtNickname, null);
                            TextChanged(txtEmail, null);

                            break;
                        default:
                            errorLoading = true;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex);
                    errorLoading = true;
                }

                // On success this runs after the await, so the spinner stays until the model has
                // loaded.
                HideActivityIndicator();

                // Posted to the main thread again, so the alert is presented after this lambda has
                // finished.
                if (errorLoading)
                    BeginInvokeOnMainThread(() => PresentModalViewController(new AlertView("failmessage", "failtitle", this), false));
            });
        }

        #region OnClick

        /// <summary>
        /// Builds a RegisterForm with every open and validate flag raised and the four current
        /// button titles, then pushes RegisterFormVC from the storyboard. The sender is ignored.
        /// </summary>
        [Action("onClickCountry:")]
        void onClickCountry(NSObject sender)
        {
            RegisterForm form = new RegisterForm();
            form.OpenCountries = true;
            form.OpenGender = form.OpenMonth = form.OpenPrivacy = true;
            form.ValidateCountry = true;
            form.ValidateGender = form.ValidateMonth = form.ValidatePrivacy = true;
            form.Country = btnCountry.Title(UIControlState.Normal);
            form.Month = btnMonth.Title(UIControlState.Normal);
            form.Gender = btnGender.Title(UIControlState.Normal);
            form.Privacy = btnPrivacy.Title(UIControlState.Normal);

            RegisterFormVC controller = this.Storyboard.InstantiateViewController("RegisterFormViewController") as RegisterFormVC;
            controller.SetForm(form);
            this.NavigationController.PushViewController(controller, true);
        }

        /// <summary>
        /// Builds and pushes the same form as onClickCountry.
        /// </summary>
        [Action("onClickGender:")]
        void onClickGender(NSObject sender)
        {
            RegisterForm form = new RegisterForm();
            form.OpenCountries = true;
            form.OpenGender = form.OpenMonth = form.OpenPrivacy = true;
            form.ValidateCountry = true;
            form.ValidateGender = form.ValidateMonth = form.ValidatePrivacy = true;
            form.Country = btnCountry.Title(UIControlState.Normal);
            form.Month = btnMonth.Title(UIControlState.Normal);
            form.Gender = btnGender.Title(UIControlState.Normal);
            form.Privacy = btnPrivacy.Title(UIControlState.Normal);

            RegisterFormVC controller = this.Storyboard.InstantiateViewController("RegisterFormViewController") as RegisterFormVC;
            controller.SetForm(form);
            this.NavigationController.PushViewController(controller, true);
        }

        /// <summary>
        /// Builds and pushes the same form as onClickCountry.
        /// </summary>
        [Action("onClickMonth:")]
        void onClickMonth(NSObject sender)
        {
            RegisterForm form = new RegisterForm();
            form.OpenCountries = true;
            form.OpenGender = form.OpenMonth = form.OpenPrivacy = true;
            form.ValidateCountry = true;
            form.ValidateGender = form.ValidateMonth = form.ValidatePrivacy = true;
            form.Country = btnCountry.Title(UIControlState.Normal);
            form.Month = btnMonth.Title(UIControlState.Normal);
            form.Gender = btnGender.Title(UIControlState.Normal);
            form.Privacy = btnPrivacy.Title(UIControlState.Normal);

            RegisterFormVC controller = this.Storyboard.InstantiateViewController("RegisterFormViewController") as RegisterFormVC;
            controller.SetForm(form);
            this.NavigationController.PushViewController(controller, true);
        }

        /// <summary>
        /// Builds and pushes the same form as onClickCountry.
        /// </summary>
        [Action("onClickPrivacy:")]
        void onClickPrivacy(NSObject sender)
        {
            RegisterForm form = new RegisterForm();
            form.OpenCountries = true;
            form.OpenGender = form.OpenMonth = form.OpenPrivacy = true;
            form.ValidateCountry = true;
            form.ValidateGender = form.ValidateMonth = form.ValidatePrivacy = true;
            form.Country = btnCountry.Title(UIControlState.Normal);
            form.Month = btnMonth.Title(UIControlState.Normal);
            form.Gender = btnGender.Title(UIControlState.Normal);
            form.Privacy = btnPrivacy.Title(UIControlState.Normal);

            RegisterFormVC controller = this.Storyboard.InstantiateViewController("RegisterFormViewController") as RegisterFormVC;
            controller.SetForm(form);
            this.NavigationController.PushViewController(controller, true);
        }

        public void ShowActionSheet()
        {
            // Action sheet with Cancel plus the Camera and Album buttons, which take or pick the
            // picture.
            UIActionSheet picker = new UIActionSheet("Options", null, "Cancel", null, "Camera", "Album");
            picker.Style = UIActionSheetStyle.BlackOpaque;
            // -1 means no button is styled as destructive.
            picker.DestructiveButtonIndex = -1;
            picker.Clicked += (s, e) =>
            {
                // Buttons are matched by their title text, so any change to the "Camera" or
                // "Album" titles above must be made here too.
                if (picker.ButtonTitle(e.ButtonIndex) == "Camera")
                    TakePicture();
                else if (picker.ButtonTitle(e.ButtonIndex) == "Album")
                    PickFromAlbum();
            };
            picker.ShowInView(this.View);
        }

        /// <summary>
        /// Shows the picker sheet now, then makes a single tap on the photo open the sheet as well.
        /// Image views ignore touches by default, hence UserInteractionEnabled; each call adds
        /// another recognizer.
        /// </summary>
        [Action("onClickCamera:")]
        void onClickCamera(NSObject sender)
        {
            ShowActionSheet();

            photo.UserInteractionEnabled = true;
            UITapGestureRecognizer singleTap = new UITapGestureRecognizer((e) =>
            {
                ShowActionSheet();
            });

            singleTap.NumberOfTapsRequired = 1;
            photo.AddGestureRecognizer(singleTap);
        }
        #endregion


        /// <summary>
        /// Sets the month button from the model's selected month, passed through the main bundle's
        /// localized strings, then rechecks the error icons. It does nothing once the flag has been
        /// cleared.
        /// </summary>
        void RefreshBirthMonth()
        {
            if (_gettingMonth)
            {
                _gettingMonth = false;
                btnMonth.SetTitle(NSBundle.MainBundle.LocalizedString(_model.SelectedMonth.Name, ""), UIControlState.Normal);
                TextChanged(null, null);
            }
        }

        /// <summary>
        /// Same pattern as RefreshBirthMonth, for the country button.
        /// </summary>
        void RefreshCountry()
        {
            if (_gettingCountry)
            {
                _gettingCountry = false;
                btnCountry.SetTitle(NSBundle.MainBundle.LocalizedString(_model.SelectedCountry.Name, ""), UIControlState.Normal);
                TextChanged(null, null);
            }
        }

        /// <summary>
        /// Same pattern as RefreshBirthMonth, for the gender button.
        /// </summary>
        void RefreshGender()
        {
            if (_gettingGender)
            {
                _gettingGender = false;
                btnGender.SetTitle(NSBundle.MainBundle.LocalizedString(_model.SelectedGender.Name, ""), UIControlState.Normal);

                TextChanged(null, null);
            }
        }

        /// <summary>
        /// Same pattern as RefreshBirthMonth, for the privacy button.
        /// </summary>
        void RefreshPrivacy()
        {
            if (_gettingPrivacy)
            {
                _gettingPrivacy = false;
                btnPrivacy.SetTitle(NSBundle.MainBundle.LocalizedString(_model.SelectedPrivacy.Name, ""), UIControlState.Normal);

                TextChanged(null, null);
            }
        }

        /// <summary>
        /// Sets the field placeholders from localized strings and the choice buttons from the
        /// model's names, without localizing those names. When the selected country code is empty,
        /// the country title is left as it is.
        /// </summary>
        void LoadResources()
        {
            txtNickname.Placeholder = NSBundle.MainBundle.LocalizedString("txtNickname", "Nickname");
            txtEmail.Placeholder = NSBundle.MainBundle.LocalizedString("txtEmail", "Email");
            txtYear.Placeholder = NSBundle.MainBundle.LocalizedString("txtYear", "Year of birth");
            btnMonth.SetTitle(_model.SelectedMonth.Name, UIControlState.Normal);
            btnGender.SetTitle(_model.SelectedGender.Name, UIControlState.Normal);
            btnPrivacy.SetTitle(_model.SelectedPrivacy.Name, UIControlState.Normal);
            if(_model.SelectedCountry.CountryCode != "")
                btnCountry.SetTitle(_model.SelectedCountry.Name, UIControlState.Normal);
        }

        /// <summary>
        /// Replaces the email field with ServicesHelper.AccountName only when that name is
        /// non-blank and passes Utils.IsValidAddress; otherwise the profile email stays.
        /// </summary>
        void Refresh()
        {
            var email = ServicesHelper.AccountName;
            if (!string.IsNullOrWhiteSpace(email) && Utils.IsValidAddress(email))
                txtEmail.Text = email;
        }

        /// <summary>
        /// When MediaPicker returns a null picker, nothing is presented.
        /// </summary>
        void TakePicture()
        {
            var picker = mediaPicker.GetTakePhotoUI();
            if (picker != null)
                PresentModalViewController(picker, true);
        }

        /// <summary>
        /// Same as TakePicture, for the photo library.
        /// </summary>
        void PickFromAlbum()
        {
            var picker = mediaPicker.GetPhotoLibraryUI();
            if (picker != null)
                PresentModalViewController(picker, true);
        }

        /// <summary>
        /// Removes the key window's topmost subview, whatever it is; an empty subview list does
        /// nothing.
        /// </summary>
        private static void CloseActionSheet()
        {
            UIView[] _subViews = UIApplication.SharedApplication.KeyWindow.Subviews;
            if (_subViews != null && _subViews.Length > 0)
            {
                UIView _actionSheetView = _subViews[_subViews.Length - 1];
                _actionSheetView.RemoveFromSuperview();
            }
        }

        /// <summary>
        /// After one second, sets the bundled placeholder only if no image has been set by then.
        /// </summary>
        async void EaseInProfile()
        {
            await Task.Delay(1000);
            if (photo.Image == null)
                photo.Image = UIImage.FromFile("../Assets/Personalize/no_photo.png");
        }

        /// <summary>
        /// Looks at the file names in the temporary folder and, if any of them starts with
        /// "profilepic", calls CacheService.CleanPictures once.
        /// </summary>
        static void CleanTemporaryStorage()
        {
            bool mustCleanPictures = false;

            foreach (var file in System.IO.Directory.GetFiles(Utils.GetTemporaryFolder()))
            {
                var p = file;
                // The name is taken after the last '/': ".../tmp/profilepic1.jpg" gives
                // "profilepic1.jpg", which sets the flag. A path with no '/' or only a leading one
                // is skipped.
                int index = p.LastIndexOf("/");
                if (index > 0)
                {
                    p = p.Substring(index + 1);

                    if (p.StartsWith("profilepic"))
                        mustCleanPictures = true;
                }
            }

            if (mustCleanPictures)
                CacheService.CleanPictures();
        }

        #region Outlets
        [Outlet]
        UIKit.UIButton btnCountry { get; set; }

        [Outlet]
        UIKit.UIButton btnGender { get; set; }

        [Outlet]
        UIKit.UIButton btnMonth { get; set; }

        [Outlet]
        UIKit.UIButton btnPrivacy { get; set; }

        [Outlet]
        UIKit.UIImageView imgErrorCountry { get; set; }

        [Outlet]
        UIKit.UIImageView imgErrorEmail { get; set; }

        [Outlet]
        UIKit.UIImageView imgErrorMonth { get; set; }

        [Outlet]
        UIKit.UIImageView imgErrorNickname { get; set; }

        [Outlet]
        UIKit.UIImageView imgErrorYear { get; set; }

        [Outlet]
        UIKit.UIImageView photo { get; set; }

        [Outlet]
        UIKit.UIScrollView scrollView { get; set; }

        [Outlet]
        UIKit.UITextField txtEmail { get; set; }

        [Outlet]
        UIKit.UITextField txtNickname { get; set; }

        [Outlet]
        UIKit.UITextField txtYear { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks make a second call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnCountry != null)
            {
                btnCountry.Dispose();
                btnCountry = null;
            }
            if (btnGender != null)
            {
                btnGender.Dispose();
                btnGender = null;
            }
            if (btnMonth != null)
            {
                btnMonth.Dispose();
                btnMonth = null;
            }
            if (btnPrivacy != null)
            {
                btnPrivacy.Dispose();
                btnPrivacy = null;
            }
            if (imgErrorCountry != null)
            {
                imgErrorCountry.Dispose();
                imgErrorCountry = null;
            }
            if (imgErrorEmail != null)
            {
                imgErrorEmail.Dispose();
                imgErrorEmail = null;
            }
            if (imgErrorMonth != null)
            {
                imgErrorMonth.Dispose();
                imgErrorMonth = null;
            }
            if (imgErrorNickname != null)
            {
                imgErrorNickname.Dispose();
                imgErrorNickname = null;
            }
            if (imgErrorYear != null)
            {
                imgErrorYear.Dispose();
                imgErrorYear = null;
            }
            if (photo != null)
            {
                photo.Dispose();
                photo = null;
            }
            if (scrollView != null)
            {
                scrollView.Dispose();
                scrollView = null;
            }
            if (txtEmail != null)
            {
                txtEmail.Dispose();
                txtEmail = null;
            }
            if (txtNickname != null)
            {
                txtNickname.Dispose();
                txtNickname = null;
            }
            if (txtYear != null)
            {
                txtYear.Dispose();
                txtYear = null;
            }
        }
        #endregion

        /// <summary>
        /// Recomputes all five error icons from the trimmed field texts and button titles; sender
        /// and e are ignored. Country and month need a non-empty title. The year needs exactly four
        /// characters of any kind ("abcd" passes). The nickname needs at least six ("  bob  " trims
        /// to 3 and shows the icon). The email must be non-empty and pass Utils.IsValidAddress.
        /// Gender and privacy titles are not checked here.
        /// </summary>
        private void TextChanged(Object sender, EventArgs e)
        {
            var nickName = txtNickname.Text == null ? "" : txtNickname.Text.Trim();
            var year = txtYear.Text == null ? "" : txtYear.Text.Trim();
            var email = txtEmail.Text == null ? "" : txtEmail.Text.Trim();
            // A null title counts as empty.
            var country = btnCountry.Title(UIControlState.Normal) == null ? "" : btnCountry.Title(UIControlState.Normal).Trim();
            var month = btnMonth.Title(UIControlState.Normal) == null ? "" : btnMonth.Title(UIControlState.Normal).Trim();

            imgErrorCountry.Hidden = country != "";
            imgErrorMonth.Hidden = month != "";
            imgErrorYear.Hidden = (year.Length == 4);
            imgErrorNickname.Hidden = (nickName.Length >= 6);
            imgErrorEmail.Hidden = (email.Length > 0 && Utils.IsValidAddress(email));
        }
    }
}
