/*
 * Shows titled actions as an action sheet over an owner controller. Returns a task that completes
 * with the action the person taps, after that action's handler has run.
 */
using System;
using System.Threading.Tasks;
using UIKit;

namespace IXTADOR.IxneLio.iOS.Views
{
	public enum AlertActionType
	{
		Default,
		Cancel
	}

	public class AlertAction
	{
		public string Title { get; private set; }

		public AlertActionType Type { get; private set; }

		public Action<AlertAction> Handler { get; private set; }

		public static AlertAction Create(string title, AlertActionType type, Action<AlertAction> handler) => new AlertAction { Title = title, Type = type, Handler = handler };
	}

	/// <summary>A list of choices shown over a screen; the task ends when one is chosen.</summary>
	public class AlertTableViewController
	{
		readonly UIViewController owner;

		public AlertTableViewController(UIViewController owner)
		{
			this.owner = owner;
		}

		public Task<AlertAction> ShowAsync(string title, string message, AlertAction[] actions)
		{
			var chosen = new TaskCompletionSource<AlertAction>();
			// The sheet is built and presented on the main thread, so a caller on any thread gets
			// the task back at once, before the sheet appears.
			owner.InvokeOnMainThread(() => {
				var sheet = UIAlertController.Create(title, message, UIAlertControllerStyle.ActionSheet);
				foreach (var action in actions)
				{
					sheet.AddAction(UIAlertAction.Create(action.Title, action.Type == AlertActionType.Cancel ? UIAlertActionStyle.Cancel : UIAlertActionStyle.Default, _ => {
						// The handler runs first, so code awaiting the task sees its effects.
						// TrySetResult does not throw if the task is already set.
						action.Handler?.Invoke(action);
						chosen.TrySetResult(action);
					}));
				}
				owner.PresentViewController(sheet, true, null);
			});
			return chosen.Task;
		}
	}
}
