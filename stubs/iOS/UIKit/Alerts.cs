// Stand-in for UIKit's alerts and action sheets: shown until the person chooses a button, then their handlers run.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace UIKit
{
	public class UIButtonEventArgs : EventArgs
	{
		public UIButtonEventArgs (nint buttonIndex)
		{
			ButtonIndex = buttonIndex;
		}

		public nint ButtonIndex { get; }
	}

	/// <summary>
	/// What the driver shows as an alert: a title, a message and numbered buttons.
	/// </summary>
	internal interface IShownAlert
	{
		string AlertTitle { get; }
		string AlertMessage { get; }
		string[] ButtonTitles { get; }
		void Choose (int index);
	}

	internal static class ShownAlerts
	{
		public static readonly List<IShownAlert> All = new List<IShownAlert> ();
	}

	public class UIAlertView : UIView, IShownAlert
	{
		readonly List<string> buttons = new List<string> ();

		public UIAlertView ()
		{
		}

		public UIAlertView (string title, string message, NSObject del, string cancelButtonTitle, params string[] otherButtons)
		{
			Title = title;
			Message = message;
			if (cancelButtonTitle != null) {
				CancelButtonIndex = 0;
				buttons.Add (cancelButtonTitle);
			}
			if (otherButtons != null)
				buttons.AddRange (otherButtons.Where (b => b != null));
		}

		public string Title { get; set; }

		public string Message { get; set; }

		public nint CancelButtonIndex { get; set; } = -1;

		public nint AddButton (string title)
		{
			buttons.Add (title);
			return buttons.Count - 1;
		}

		public string ButtonTitle (nint index) => buttons[(int)index];

		public event EventHandler<UIButtonEventArgs> Clicked;

		public event EventHandler<UIButtonEventArgs> Dismissed;

		/// <summary>
		/// The alert is not drawn here, unlike UIKit: Show only adds it to ShownAlerts.All, and it
		/// stays there until it is chosen or dismissed.
		/// </summary>
		public void Show () => ShownAlerts.All.Add (this);

		public void DismissWithClickedButtonIndex (nint index, bool animated)
		{
			ShownAlerts.All.Remove (this);
			Dismissed?.Invoke (this, new UIButtonEventArgs (index));
		}

		string IShownAlert.AlertTitle => Title;
		string IShownAlert.AlertMessage => Message;
		string[] IShownAlert.ButtonTitles => buttons.ToArray ();

		void IShownAlert.Choose (int index)
		{
			ShownAlerts.All.Remove (this);
			Clicked?.Invoke (this, new UIButtonEventArgs (index));
			Dismissed?.Invoke (this, new UIButtonEventArgs (index));
		}
	}

	public class UIActionSheet : UIView, IShownAlert
	{
		readonly List<string> buttons = new List<string> ();

		public UIActionSheet (string title)
		{
			Title = title;
		}

		public UIActionSheet (string title, NSObject del, string cancelTitle, string destroy, params string[] other) : this (title)
		{
			// In this stub a destructive title takes index 0 but DestructiveButtonIndex stays -1,
			// unlike UIKit, which sets it to that button's index.
			if (destroy != null)
				AddButton (destroy);
			foreach (var b in other ?? new string[0])
				AddButton (b);
			if (cancelTitle != null)
				CancelButtonIndex = AddButton (cancelTitle);
		}

		/// <summary>
		/// The button the person chose, set before Clicked and Dismissed run.
		/// </summary>
		public nint ButtonIndex { get; private set; } = -1;

		public string Title { get; set; }

		public UIActionSheetStyle Style { get; set; }

		public nint CancelButtonIndex { get; set; } = -1;

		public nint DestructiveButtonIndex { get; set; } = -1;

		public nint AddButton (string title)
		{
			buttons.Add (title);
			return buttons.Count - 1;
		}

		public string ButtonTitle (nint index) => buttons[(int)index];

		public event EventHandler<UIButtonEventArgs> Clicked;

		public event EventHandler<UIButtonEventArgs> Dismissed;

		public void ShowInView (UIView view) => ShownAlerts.All.Add (this);

		public void ShowFrom (UIView view, bool animated) => ShownAlerts.All.Add (this);

		string IShownAlert.AlertTitle => Title;
		string IShownAlert.AlertMessage => null;
		string[] IShownAlert.ButtonTitles => buttons.ToArray ();

		void IShownAlert.Choose (int index)
		{
			ShownAlerts.All.Remove (this);
			ButtonIndex = index;
			Clicked?.Invoke (this, new UIButtonEventArgs (index));
			Dismissed?.Invoke (this, new UIButtonEventArgs (index));
		}
	}

	public enum UIActionSheetStyle : long
	{
		Automatic = -1,
		Default = 0,
		BlackTranslucent = 2,
		BlackOpaque = 1,
	}

	public class UIAlertAction : NSObject
	{
		internal Action<UIAlertAction> Handler;

		public static UIAlertAction Create (string title, UIAlertActionStyle style, Action<UIAlertAction> handler) => new UIAlertAction { Title = title, Style = style, Handler = handler };

		public string Title { get; private set; }

		public UIAlertActionStyle Style { get; private set; }
	}

	public enum UIAlertActionStyle : long
	{
		Default,
		Cancel,
		Destructive,
	}

	public enum UIAlertControllerStyle : long
	{
		ActionSheet,
		Alert,
	}

	public class UIAlertController : UIViewController, IShownAlert
	{
		readonly List<UIAlertAction> actions = new List<UIAlertAction> ();

		/// <summary>
		/// In this stub preferredStyle is ignored and not kept, so an action sheet and an alert
		/// look the same to the driver.
		/// </summary>
		public static UIAlertController Create (string title, string message, UIAlertControllerStyle preferredStyle) => new UIAlertController { Title = title, Message = message };

		public string Message { get; set; }

		public void AddAction (UIAlertAction action) => actions.Add (action);

		public UIAlertAction[] Actions => actions.ToArray ();

		public override void ViewWillAppear (bool animated) => ShownAlerts.All.Add (this);

		public override void ViewWillDisappear (bool animated) => ShownAlerts.All.Remove (this);

		string IShownAlert.AlertTitle => Title;
		string IShownAlert.AlertMessage => Message;
		string[] IShownAlert.ButtonTitles => actions.Select (a => a.Title).ToArray ();

		void IShownAlert.Choose (int index)
		{
			DismissViewController (true, null);
			actions[index].Handler?.Invoke (actions[index]);
		}
	}
}
