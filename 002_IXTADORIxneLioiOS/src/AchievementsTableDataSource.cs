/*
 * Table source for the achievements list, in one of two layouts. The remaining-achievements layout
 * has four sections: a latest-badge row, a link row to the completed list, a title header row, and
 * then one row per incomplete achievement. The first two sections collapse to zero height when
 * hidden. The completed layout has a single section listing every achievement passed in. The first
 * constructor splits the server result, picks the most recently earned completed achievement and
 * removes completed ones from the list, and RowSelected navigates from the header rows.
 */
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using CoreGraphics;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using Firebase.Analytics;

namespace IXTADOR.IxneLio.iOS
{
    public class AchievementsTableDataSource: UITableViewSource
    {
        private readonly bool iPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;
        private const string achievementCellIdentifier = "achievementCell";
        private const string mostRecentAchievementCellIdentifier = "mostRecentAchievementIdentifier";
        private const string achievementNavigationCellIdentifier = "achievementNavigationIdentifier";
        private const string achievementHeaderCellIdentifier = "achievementHeaderIdentifier";
        private const string achievementHiddenCellIdentifier = "achievementHiddenIdentifier";
        private readonly AchievementsResult achievementsResult;
        private readonly Achievement mostRecentAchievement;
        private readonly List<Achievement> achievements;
        private readonly UINavigationController navigationController;
        private readonly AchievementsTableType tableType;
        private Action<bool> activateActivityIndicator;
        /// <summary>
        /// The values are section indexes 0 to 2; section 3 holds the achievement rows.
        /// </summary>
        private enum headerType
        {
            mostRecent,
            navigation,
            sectionTitle
        }
        private readonly int headerRows;
        private readonly bool hideMostRecent;
        private readonly bool hideNavigation;
        private readonly int allAchievementsCount;
        private readonly string userId;
        private readonly bool onBehalfOf;

        public AchievementsTableDataSource(AchievementsResult achievementsResult, Action<bool> activateActivityIndicator, string userId, UINavigationController navigationController, AchievementsTableType achievementsTableType = AchievementsTableType.RemainingAchievements)
        {
            this.tableType = achievementsTableType;
            this.achievementsResult = achievementsResult;
            this.activateActivityIndicator = activateActivityIndicator;
            this.userId = userId;
            // The list belongs to another user when userId differs from the logged-in user's id,
            // and then both header rows are hidden.
            this.onBehalfOf = userId != GameState.LoggedInUser.UserId;
            this.navigationController = navigationController;
            this.achievements = AchievementsResult.GetAchievementsFromList(achievementsResult.Achievements);
            this.allAchievementsCount = achievements.Count;
            // The latest-badge row is hidden when nothing is completed, when viewing another user,
            // or when the network is known to be unreachable.
            hideMostRecent = !achievements.Any(a => a.Completed) || onBehalfOf || (AppDelegate.Reachable !=null && !AppDelegate.Reachable.IsNetworkReachable());
            if (!hideMostRecent)
                mostRecentAchievement = achievements.Where(a => a.Completed).OrderBy(a => a.BadgeEarned).LastOrDefault();

            // After this the list holds only incomplete achievements, so section 3 and
            // AchievementAt index into them. allAchievementsCount was taken before the removal and
            // still counts them all.
            achievements.RemoveAll(a => a.Completed);
            // The navigation row is also hidden when no incomplete achievements remain.
            hideNavigation = onBehalfOf || achievements.Count == 0 || (AppDelegate.Reachable !=null && !AppDelegate.Reachable.IsNetworkReachable());
            headerRows = (hideMostRecent ? 0 : 1) + (hideNavigation ? 0 : 1);
        }

        /// <summary>
        /// One section of the items as they are, for the completed list.
        /// </summary>
        public AchievementsTableDataSource(IEnumerable<Achievement> items, AchievementsTableType achievementsTableType)
        {
            this.tableType = achievementsTableType;
            this.achievements = AchievementsResult.GetAchievementsFromList(items);
            this.allAchievementsCount = achievements.Count;
            // With a single section and hideMostRecent set to true, RowSelected's only possible
            // case, mostRecent, is skipped, so taps in this mode only deselect.
            hideMostRecent = true;
            hideNavigation = true;
        }

        /// <summary>
        /// The row index maps directly into achievements, which is valid for section 3 or for the
        /// completed layout.
        /// </summary>
        public Achievement AchievementAt(NSIndexPath indexPath) => achievements[indexPath.Row];

        public override nint NumberOfSections(UITableView tableView) => tableType == AchievementsTableType.CompletedAchievements ? 1 : 4;

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // Header sections always report one row, even when hidden; GetHeightForRow gives
            // hidden ones a height of 0 instead.
            return tableType == AchievementsTableType.CompletedAchievements || section == 3 ? achievements.Count : 1;
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            if (tableType == AchievementsTableType.CompletedAchievements || indexPath.Section == 3)
                return iPad ? 120 : 80;
            // On iPhone the heights are: latest badge 100, navigation 50, title header 50, and
            // achievement rows 80. A hidden header row is 0.
            if ((indexPath.Section == (int)headerType.mostRecent && hideMostRecent) || (indexPath.Section == (int)headerType.navigation && hideNavigation))
                return 0;
            return indexPath.Section == (int)headerType.mostRecent ? (iPad ? 150 : 100) : (iPad ? 80 : 50);
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            if (tableType == AchievementsTableType.CompletedAchievements || indexPath.Section == 3)
            {
                // Dequeues by identifier and creates a new cell when the queue is empty or returns
                // a different type.
                var achievementCell = tableView.DequeueReusableCell(achievementCellIdentifier) as AchievementCell ?? new AchievementCell(new NSString(achievementCellIdentifier));
                achievementCell.UpdateCell(AchievementAt(indexPath));
                return achievementCell;
            }
            // A hidden header section falls through to the default case and gets an empty cell,
            // which keeps its row count at one.
            switch ((headerType)indexPath.Section)
            {
                case headerType.mostRecent when !hideMostRecent:
                    var mostRecentCell = tableView.DequeueReusableCell(mostRecentAchievementCellIdentifier) as MostRecentAchievementCell ?? new MostRecentAchievementCell(new NSString(mostRecentAchievementCellIdentifier));
                    mostRecentCell.UpdateCell(mostRecentAchievement);
                    return mostRecentCell;
                case headerType.navigation when !hideNavigation:
                    var navigationCell = tableView.DequeueReusableCell(achievementNavigationCellIdentifier) as AchievementNavigationCell ?? new AchievementNavigationCell(new NSString(achievementNavigationCellIdentifier));
                    navigationCell.UpdateCell(NSBundle.MainBundle.LocalizedString("Completed_Achievements_My", "My Completed Achievements"), false);
                    return navigationCell;
                case headerType.sectionTitle:
                    var headerCell = tableView.DequeueReusableCell(achievementHeaderCellIdentifier) as AchievementHeaderCell ?? new AchievementHeaderCell(new NSString(achievementHeaderCellIdentifier));
                    headerCell.UpdateCell("Remaining Achievements");
                    return headerCell;
                default:
                    return tableView.DequeueReusableCell(achievementHiddenCellIdentifier) ?? new AchievementHiddenCell(new NSString(achievementHiddenCellIdentifier));
            }
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath == null || tableView == null)
                return;

            switch ((headerType)indexPath.Section)
            {
                case headerType.mostRecent when !hideMostRecent:
                    navigationController.NavigateTo (typeof(AchievementVC), true, null, mostRecentAchievement);
                    break;
                case headerType.navigation:
                    // Opens the completed list of the same user.
                    navigationController.NavigateTo (typeof(AchievementsCompletedVC), true, completed => ((AchievementsCompletedVC)completed).UserId = userId);
                    break;
                case headerType.sectionTitle:
                    break;
            }

            // Deselects after every tap, including taps on the title header.
            tableView.DeselectRow(indexPath, true);
        }
    }
}
