/*
 * A question overlay. Show covers the parent with a half-transparent black view and centres a
 * white rounded box in it. The box holds a multi-line question label at the top and one button per
 * answer stacked at the bottom. Touching a button removes the overlay, then passes that button's
 * text to onAnswer. IsAcceptSelection tells whether a given answer text is one of the two
 * accepting phrases.
 */
using System;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// A question over a dimmed screen with one button per answer; choosing one closes it.
	/// </summary>
	public class OverlayView : UIView
	{
		/// <summary>
		/// Answers are compared by text, so any button titled Strings.OKayLetsDoIt or
		/// Strings.LetsGoPickGame counts as accepting.
		/// </summary>
		static readonly string[] acceptAnswers = { Strings.OKayLetsDoIt, Strings.LetsGoPickGame };

		UILabel questionLabel;
		UIButton[] answerButtons;

		/// <summary>
		/// Private, so overlays are only created through Show.
		/// </summary>
		OverlayView(CGRect frame) : base(frame)
		{
			BackgroundColor = UIColor.FromWhiteAlpha(0, 0.5f);
		}

		public static void Show(UIView parent, string question, string[] answers, int width, int height, Action<string> onAnswer)
		{
			var overlay = new OverlayView(parent.Bounds);
			// Centred in the parent: a box 280 wide in a parent 320 wide gets x = 20.
			var box = new UIView(new CGRect((parent.Bounds.Width - width) / 2, (parent.Bounds.Height - height) / 2, width, height));
			box.BackgroundColor = UIColor.White;
			box.Layer.CornerRadius = 10;
			// The label keeps 50 points per answer plus 20 of margin. A box 200 high with 2
			// answers gives the label 80.
			overlay.questionLabel = new UILabel(new CGRect(15, 10, width - 30, height - 20 - 50 * answers.Length));
			overlay.questionLabel.Text = question;
			overlay.questionLabel.Lines = 0;
			box.AddSubview(overlay.questionLabel);
			overlay.answerButtons = new UIButton[answers.Length];
			for (int i = 0; i < answers.Length; i++)
			{
				// Copied into a local so that each handler captures its own answer rather than the
				// shared loop variable i.
				string answer = answers[i];
				// Stacked from the bottom: with 2 answers, button 0 sits at height−100 and button
				// 1 at height−50. Each is 44 high, leaving a 6-point gap.
				var button = new UIButton(new CGRect(15, height - 50 * (answers.Length - i), width - 30, 44));
				button.SetTitle(answer, UIControlState.Normal);
				button.TouchUpInside += delegate {
					// The overlay is removed before the callback runs, so the callback can show
					// another overlay.
					overlay.RemoveFromSuperview();
					onAnswer(answer);
				};
				overlay.answerButtons[i] = button;
				box.AddSubview(button);
			}
			overlay.AddSubview(box);
			parent.AddSubview(overlay);
		}

		/// <summary>
		/// An exact, case-sensitive match against the two accepting texts.
		/// </summary>
		public static bool IsAcceptSelection(string answer) => Array.IndexOf(acceptAnswers, answer) >= 0;
	}
}
