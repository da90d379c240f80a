/*
 * A text field for user search that raises SearchButtonPressed whenever editing ends, so any end
 * of editing, such as losing focus, counts as a search request.
 */
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Services;
using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public class UserConnectionSearchField : UITextField
	{
		/// <summary>
		/// Returns false for every field passed to it.
		/// </summary>
		static UITextFieldCondition firstCheckCondition = sender =>
		{
			return false;
		};

		readonly bool iPad;
		private string placeholderText;
		private readonly UIImageView searchIconImageView;
		private readonly UIButton clearButton;

		public event EventHandler SearchButtonPressed;

		public UserConnectionSearchField()
		{
			InitializeView ();
		}

		void InitializeView()
		{
			// Attached once from the constructor, so each end of editing raises the event exactly
			// once.
			EditingDidEnd += HandleEditingStateEnd;
		}

		public override void LayoutSubviews()
		{
		}

		public override void DrawRect(CGRect area, UIViewPrintFormatter formatter)
		{
		}

		public override void Draw(CGRect rect)
		{
		}

		void HandleEditingChangedAction (object sender, EventArgs e)
		{
		}

		void HandleEditingStateBegin (object sender, EventArgs e)
		{
		}

		void HandleClearTextAction (object sender, EventArgs e)
		{
		}

		void HandleEditingStateEnd (object sender, EventArgs e)
		{
			// Passes this field as the sender and forwards the original event args; with no
			// subscribers nothing happens.
			SearchButtonPressed?.Invoke (this, e);
		}
	}
}
