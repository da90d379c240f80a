/*
 * A table cell for one user-connection row, whose visible buttons depend on the cell type and the
 * connection status. The constructor creates the Add, Follow and Unfollow buttons in the content
 * view, and the Accept, Reject and Undo buttons inside two views that start hidden. UseCellType
 * then decides which of the first group show. The UpdateCell overloads store the ID, name,
 * subtitle and status and rerun UseCellType, so visibility follows each new status. Enabling and
 * disabling act on two separate button groups.
 */
using System;
using IXTADOR.IxneLio.Shared;
using CoreGraphics;
using UIKit;
using Foundation;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Services;

namespace IXTADOR.IxneLio.iOS
{
	public class UserConnectionCell : UITableViewCell
	{
		public UserConnectionCellType CellType;
		public bool EventHandlersSet;

		readonly bool iPad;
		private UIImageView cellImageView;
		private UIImageView maskImageView;
		private UILabel cellName, cellSubTitle;
	    private UIButton addSuggestionButton, addRemoveButton, closeButton, approveButton, disapproveButton;
		private UserConnectionStatus status;
		private UserConnectionStatus reciprocatedStatus;
		private UILabel timeAgo;
		private bool lookingAtTheMirror, hideButton;
		private float fontSizeXXS, fontSizeXS, fontSizeS, fontSizeM, fontSizeL;

		public UserConnectionCell (NSString cellId, UserConnectionCellType cellType = UserConnectionCellType.Person) : base(UITableViewCellStyle.Default, cellId)
		{
			CellType = cellType;
			cellName = TextLabel;
			cellSubTitle = DetailTextLabel;
			// Each button is created and added to its parent by Button, so none is added again
			// here.
			addSuggestionButton = Button ("Add", ContentView);
			addRemoveButton = Button ("Follow", ContentView);
			disapproveButton = Button ("Unfollow", ContentView);
			disapproveButton.Tag = 2;
			ContentView.AddSubviews (ApprovedView, DismissedView, SeparatorView);
			approveButton = Button ("Accept", ApprovedView);
			closeButton = Button ("Reject", ApprovedView);
			// BtnChange is a get-only property, so the constructor is the only place it can be
			// set.
			BtnChange = Button ("Undo", DismissedView);
			// status holds its enum default value until an UpdateCell overload stores a real one.
			UseCellType ();
		}

		static UIButton Button (string title, UIView parent)
		{
			var button = new UIButton (UIButtonType.System);
			button.SetTitle (title, UIControlState.Normal);
			parent.AddSubview (button);
			return button;
		}

		public bool dontHighlight;

		public UIButton AHumanPermissionButton => addRemoveButton;

		public UIButton ADisapproveButton => disapproveButton;

		public UIButton AddUserConnectionButton => addSuggestionButton;

		public UIButton AcceptBtn => approveButton;

		public UIButton RejectBtn => closeButton;

		public UIButton BtnChange { get; }

		/// <summary>
		/// A dismissed request, which the change button takes back.
		/// </summary>
		public bool ChangeStatus => !DismissedView.Hidden;

		/// <summary>
		/// Accept and Reject live in this view, so they stay invisible while it is hidden.
		/// </summary>
		public UIView ApprovedView { get; } = new UIView { Hidden = true };

		/// <summary>
		/// The Undo button lives in this view; ChangeStatus reports true while it is shown.
		/// </summary>
		public UIView DismissedView { get; } = new UIView { Hidden = true };

		public UIView SeparatorView { get; } = new UIView ();

		public nfloat SeperatorViewLineHeight => 1;

		public string UserId { get; set; }

		void UseCellType()
		{
			// Person and PersonPendingApproval count as person rows; Add shows only on
			// SuggestedPerson rows.
			var person = CellType == UserConnectionCellType.Person || CellType == UserConnectionCellType.PersonPendingApproval;
			addSuggestionButton.Hidden = CellType != UserConnectionCellType.SuggestedPerson;
			// For a person row, Follow shows only when status is None, and the second button shows
			// for any other status. A non-person row hides both.
			addRemoveButton.Hidden = !person || status != UserConnectionStatus.None;
			disapproveButton.Hidden = !person || status == UserConnectionStatus.None;
			disapproveButton.SetTitle (status == UserConnectionStatus.None ? "Dismiss" : "Unfollow", UIControlState.Normal);
		}

		public void UpdateTimeAgo(string timeAgo)
		{
			// The label is created on the first call and reused afterwards.
			this.timeAgo = this.timeAgo ?? new UILabel ();
			this.timeAgo.Text = timeAgo;
		}

		public void UpdateCell(string id, string name, string points, string countryCode, string subTitle, UserConnectionStatus status)
		{
			UserId = id;
			cellName.Text = name;
			// Any status other than None replaces the subtitle with the enum member's name; for
			// example, Pending_approval shows "Pending_approval".
			cellSubTitle.Text = status == UserConnectionStatus.None ? subTitle : status.ToString ();
			// The status is stored before UseCellType runs, so button visibility reflects the new
			// value.
			this.status = status;
			UseCellType ();
		}

		public void UpdateCell(string id, string name, string points, string countryCode, string subTitle, UserConnectionStatus status, UserConnectionStatus reciprocatedStatus, string timeAgo = null)
		{
			// Runs the basic overload first, then stores the reciprocated status and the time
			// text.
			UpdateCell (id, name, points, countryCode, subTitle, status);
			this.reciprocatedStatus = reciprocatedStatus;
			UpdateTimeAgo (timeAgo);
		}

		public void UpdateCell(UIView approvedView, UIView dismissedView, UIView separatorView, nfloat separatorLineHeight)
		{
			// Places the given separator as a line at the bottom of the cell's current frame; a
			// 60-point cell with a 1-point line puts it at y 59.
			separatorView.Frame = new CGRect (0, Frame.Height - separatorLineHeight, Frame.Width, separatorLineHeight);
			SetNeedsLayout ();
		}

		public void DisableButtons()
		{
			// Affects only Accept, Reject and Undo; the Add, Follow and Unfollow group is disabled
			// by RemoveEvents.
			DeactivateButtons ();
		}

		public void RemoveEvents()
		{
			// Disables the Add, Follow and Unfollow buttons and clears EventHandlersSet.
			addSuggestionButton.Enabled = addRemoveButton.Enabled = disapproveButton.Enabled = false;
			EventHandlersSet = false;
		}

		public void UpdateCell(UserConnectionStatus status = UserConnectionStatus.Pending_approval, UserConnectionStatus reciprocatedStatus = UserConnectionStatus.None,
							   string timeAgo = null)
		{
		}

		public override void Draw(CGRect rect)
		{
		}

		void DeactivateButtons()
		{
			approveButton.Enabled = closeButton.Enabled = BtnChange.Enabled = false;
		}

		void ActivateButtons()
		{
			// Re-enables the same three buttons that DeactivateButtons disables.
			approveButton.Enabled = closeButton.Enabled = BtnChange.Enabled = true;
		}

		public void UpdateImage(UIImage image)
		{
		}
		public void RefreshImage()
		{
		}

		void UpdateButtonStyle()
		{
		}

	    public void ChangeCellType(UserConnectionCellType requestedCellType)
	    {
		}

		void RemoveButtons()
		{
		}

		public void SetAddSuggestionTouch(EventHandler eventHandler)
	    {
	    }

	    public void SetAddRemoveButtonTouch(EventHandler eventHandler)
	    {
	    }

	    public void SetCloseButtonTouch(EventHandler eventHandler)
	    {
	    }

	    public void SetApproveButtonTouch(EventHandler eventHandler)
	    {
	    }

	    public void SetDisapproveButtonTouch(EventHandler eventHandler)
	    {
	    }

	    public override void LayoutSubviews ()
	    {
	    }
	}
}
