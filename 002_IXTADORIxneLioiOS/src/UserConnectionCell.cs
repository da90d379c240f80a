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
		/// <summary>
		/// Callers check this flag so a reused cell does not attach its button handlers twice.
		/// </summary>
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

		/// <summary>
		/// The cell type defaults to Person.
		/// </summary>
		public UserConnectionCell (NSString cellId, UserConnectionCellType cellType = UserConnectionCellType.Person) : base(UITableViewCellStyle.Default, cellId)
		{
		}

		public string UserId { get; set; }

		void UseCellType()
		{
		}

		public void UpdateTimeAgo(string timeAgo)
		{
		}

		public void UpdateCell(string id, string name, string points, string countryCode, string subTitle, UserConnectionStatus status)
		{
		}

		public void UpdateCell(string id, string name, string points, string countryCode, string subTitle, UserConnectionStatus status, UserConnectionStatus reciprocatedStatus, string timeAgo = null)
		{
		}

		/// <summary>
		/// This overload changes only the status, reciprocated status and time label, keeping the
		/// identity fields.
		/// </summary>
		public void UpdateCell(UserConnectionStatus status = UserConnectionStatus.Pending_approval, UserConnectionStatus reciprocatedStatus = UserConnectionStatus.None,
							   string timeAgo = null)
		{
		}

		public override void Draw(CGRect rect)
		{
		}

		void DeactivateButtons()
		{
		}

		void ActivateButtons()
		{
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

	    /// <summary>
	    /// Changing the type rebuilds the buttons to match the new cell type.
	    /// </summary>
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
