/*
 * Declares the enums that choose table, cell, banner and pop-up variants for the iOS screens.
 * Values are implicit integers counting up from 0 unless aliased.
 */
namespace IXTADOR.IxneLio.iOS
{
    public enum StatisticsTableType { Personal, Archive, PrivateInspect, PublicInspect }
    public enum InviteCellType { ShareAction, Facebook, }
    /// <summary>
    /// FindAndInvite, Followers, Following and Search are 0 to 3, and the three aliases reuse 1, 2
    /// and 0. IS_FOLLOWING comes after PotentialUserConnections (0), so it is 1 and IS_FRIEND is 2;
    /// they therefore compare equal to Followers and Following.
    /// </summary>
    public enum UserConnectionsTableType { FindAndInvite, Followers, Following, Search, UserConnectionFollowers = Followers, UserConnectionFollowing = Following, PotentialUserConnections = FindAndInvite, IS_FOLLOWING, IS_FRIEND }
    public enum UserConnectionCellType { SuggestedPerson, PersonPendingApproval, Person, SocialMediaButton, FollowNotification, RequestFollowNotification }
    public enum AchievementsTableType { RemainingAchievements, CompletedAchievements }
    public enum CellType { HeaderWithAvatar, HeaderForArchive, Activity, PointsAndPlayed, WinsTiesAndLosses, Divider, CurrentLiveChallenge, CurrentLiveEvent, ArchivedLiveChallenge, ArchivedLiveEvent, Whitespace }
    public enum BannerType { NotLoggedIn, Points, Rating, Achievement }

    public enum PopUpAlignment
    {
        Left,
        Center,
        Right,
        Top,
        Bottom
    }
}
