/*
 * Handles taps in the options table. Each tapped row is mapped through ActionMatrix to an
 * ActionType and handled here by toggling a section heading, flipping a Model setting, presenting
 * or pushing a screen, or calling profile, purchase and video helpers. Rows that lead elsewhere
 * first report the selected index path through setIndexPath, and the selected row is deselected
 * after every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using StoreKit;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public partial class GlobalOptionsTableDataSource : UITableViewSource
    {


        private int normalFontsize;

        /// <summary>
        /// Row ids passed to SendFlurryEvent; the five heading ids are also inputs to ActionMatrix.
        /// </summary>
        private const int rowSettingsHeading = 0;
        private const int rowLanguage = 1;
        private const int rowSound = 2;
        private const int rowLegalMoves = 3;
        private const int rowLastMove = 4;
        private const int rowTutorial = 5;
        private const int rowAccountHeading = 6;
        private const int rowProfile = 7;
        private const int rowRestore = 8;
        private const int rowLogout = 9;
        private const int rowSupportHeading = 10;
        private const int rowFeedback = 11;
        private const int rowReportBug = 12;
        private const int rowAboutHeading = 13;
        private const int rowAbout = 14;
        private const int rowTerms = 15;
        private const int rowPrivacy = 16;
        private const int rowTestHeading = 17;
        private const int rowResetPurchases = 18;
        private const int rowResetVideoDownloads = 19;
        private const int rowInvalidateAuthenticationToken = 20;
        private const int amountDebugRows = 4;

        /// <summary>
        /// One flag per section heading, in the order settings, account, support, about, test.
        /// Tapping a heading flips its entry between 1 and 0 and reloads that section.
        /// </summary>
        private readonly List<int> headings = new List<int> { 1, 1, 1, 1, 1 };

        private UINavigationController navigationController;

        private Model model = Model.Instance;
        /// <summary>
        /// restorePurchases is handed to ProfileHandler.CheckHasLoggedIn for the Restore row.
        /// setIndexPath receives the selected index path before the row is deselected.
        /// </summary>
        private Action restorePurchases;
        private Action<NSIndexPath> setIndexPath;

        public GlobalOptionsTableDataSource(UINavigationController navigationController, Action restorePurchases, Action<NSIndexPath> setIndexPath)
        {
            this.navigationController = navigationController;
            this.restorePurchases = restorePurchases;
            this.setIndexPath = setIndexPath;      
        }

        #region Overrides
        public async override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            var row = indexPath.Row;
            var section = indexPath.Section;
            // The debug flag and the Android legal-text flag are inputs to the lookup along with
            // the heading rows, so the action for a cell is not fixed by its row and section
            // alone.
            var isInDebug = Data.SocialSettings.GetValue(SocialSetting.Debug);
            var actionMatrix = new ActionMatrix(rowSettingsHeading, rowAccountHeading, rowSupportHeading, rowAboutHeading, rowTestHeading, isInDebug, Apikeys.hasAndroidLegalText);
            var action = actionMatrix[row, section];

            switch (action)
            {
                case ActionType.SettingsHeading:
                    // Only this heading's section is reloaded, with a fade; sections are numbered
                    // 0 to 4 in the same order as headings.
                    headings[0] = headings[0] == 1 ? 0 : 1;
                    tableView.ReloadSections(NSIndexSet.FromIndex(0), UITableViewRowAnimation.Fade);
                    break;
                case ActionType.AccountHeading:
                    headings[1] = headings[1] == 1 ? 0 : 1;
                    tableView.ReloadSections(NSIndexSet.FromIndex(1), UITableViewRowAnimation.Fade);
                    break;
                case ActionType.SupportHeading:
                    headings[2] = headings[2] == 1 ? 0 : 1;
                    tableView.ReloadSections(NSIndexSet.FromIndex(2), UITableViewRowAnimation.Fade);
                    break;
                case ActionType.AboutHeading:
                    headings[3] = headings[3] == 1 ? 0 : 1;
                    tableView.ReloadSections(NSIndexSet.FromIndex(3), UITableViewRowAnimation.Fade);
                    break;
                case ActionType.TestHeading:
                    headings[4] = headings[4] == 1 ? 0 : 1;
                    tableView.ReloadSections(NSIndexSet.FromIndex(4), UITableViewRowAnimation.Fade);
                    break;
                case ActionType.Language:
                    navigationController.PresentViewController(LanguagePicker(), true, null);
                    break;
                case ActionType.Sound:
                    // Setting toggles write to the shared Model.Instance and reload the whole
                    // table so the row shows the new value.
                    model.Sound = !model.Sound;
                    tableView.ReloadData();
                    break;
                case ActionType.LegalMoves:
                    model.LegalMoves = !model.LegalMoves;
                    tableView.ReloadData();
                    break;
                case ActionType.LastMove:
                    model.LastMove = !model.LastMove;
                    tableView.ReloadData();
                    break;
                case ActionType.Tutorial:
                    Analytics.Default.Track(Analytics.TrackableEvent.GlobaloptionTrainingSelected, DateTime.Now);
                    // The index path is captured now because the row is deselected at the end of
                    // this method, after which IndexPathForSelectedRow is null.
                    setIndexPath(tableView.IndexPathForSelectedRow);
                    Pause();
                    SendFlurryEvent(rowTutorial);
                    break;
                case ActionType.Profile:
                    navigationController.InvokeOnMainThread(() => new ProfileHandler().Present(indexPath.Section, navigationController));
                    setIndexPath(tableView.IndexPathForSelectedRow);
                    SendFlurryEvent(rowProfile);
                    break;
                case ActionType.Logout:
                    setIndexPath(tableView.IndexPathForSelectedRow);
                    SendFlurryEvent(rowLogout);
                    // Needs exactly one UITableView among the visible controller's direct
                    // subviews, since Single throws on none or several. The cell is fetched before
                    // the deselect below clears the selection.
                    var tableViewCell = navigationController.VisibleViewController.View.Subviews.OfType<UITableView>().Single().CellAt(tableView.IndexPathForSelectedRow);

                    // The cell loses its accessory and shows a logout spinner, and the table stops
                    // taking touches, so no other row can be tapped while logout runs.
                    Runner.RunInMainThread(() =>
                    {
                        tableViewCell.Accessory = UITableViewCellAccessory.None;
                        LogoutActivityIndicator(tableViewCell);
                        tableView.UserInteractionEnabled = false;
                    });

                    Analytics.Default.Track(Analytics.TrackableEvent.GlobaloptionLogoutSelected, DateTime.Now);
                    new ProfileHandler().Logout();

                    break;
                case ActionType.Feedback:
                    CalloutHandler(LocalizableText.GLOBALOPTIONS_POPUP_FEEDBACK);
                    SendFlurryEvent(rowFeedback);
                    break;
                case ActionType.ReportBug:
                    CalloutHandler(LocalizableText.GLOBALOPTIONS_POPUP_REPORTBUG);
                    break;
                case ActionType.About:
                    Analytics.Default.Track(Analytics.TrackableEvent.GlobaloptionAboutUsSelected, DateTime.Now);
                    Runner.RunInMainThread(() => navigationController.PushViewController(AboutSiteViewController(LocalizableText.ABOUTPAGE_NAVIGATIONBAR_TITLE), true));
                    SendFlurryEvent(rowAbout);
                    break;
                case ActionType.Terms:
                    navigationController.InvokeOnMainThread(() => new WebVC().Present(navigationController, Constants.TERMS_URL, LocalizableText.LEGAL_NAVIGATIONBAR_TITLE));
                    SendFlurryEvent(rowTerms);
                    break;
                case ActionType.Privacy:
                    navigationController.InvokeOnMainThread(() => new WebVC().Present(navigationController, Constants.PRIVACY_URL, LocalizableText.LEGAL_NAVIGATIONBAR_TITLE));
                    SendFlurryEvent(rowPrivacy);
                    break;
                case ActionType.ResetPurchases:
                    SendFlurryEvent(rowResetPurchases);
                    // Stores 0 as the last purchase, the same value
                    // AppsFlyerTracking.TrackPurchase reads as ContentId.
                    Helpers.UserDefaults.Set(0, Constants.REGISTRATION_LASTPURCHASE);
                    break;
                case ActionType.ResetVideoDownloads:
                    SendFlurryEvent(rowResetVideoDownloads);
                    TrainingVideo.DeleteVideos();
                    break;

                case ActionType.Restore:
                    navigationController.InvokeOnMainThread(() => new ProfileHandler().CheckHasLoggedIn(restorePurchases));
                    setIndexPath(tableView.IndexPathForSelectedRow);
                    SendFlurryEvent(rowRestore);
                    break;
                case ActionType.InvalidateAuthenticationToken:
                    // The service client is disposed as soon as the invalidate call returns.
                    using(var mobileSocialServiceClient = new IXTADOR.IxneLio.iOS.MobileServices.LoginAndRegisterService())
                    mobileSocialServiceClient.InvalidateAuthenticationToken();
                    break;

            }
            // Runs after every case, including actions no case matches.
            tableView.DeselectRow(tableView.IndexPathForSelectedRow, true);
        }
        #endregion
    }
}
