/*
 * In-game options sheet pushed over a game board, with actions to offer a draw, resign, export the
 * game, change the board background and simulate a win, draw or loss. BoardVC must be set before
 * any button is tapped, because each handler reads BoardVC.BoardPos for tutorial state and calls
 * back into BoardVC. Most actions go through a Yes/No/Info alert whose Yes runs a save action.
 * Info shows an explanation that offers the same action again, and Ask confirms a change against
 * the stored mana. A background change reads and writes the LocalStorageFile from Model and saves
 * it locally.
 */
using System;

using Foundation;
using UIKit;
using Facebook.CoreKit;
using AudioToolbox;

using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.GameLogic.Business;
using IXTADOR.IxneLio.Shared.GameLogic.Business.Standard;

namespace IXTADOR.IxneLio.iOS
{
	[Register("GameOptionsVC")]
	public class GameOptionsVC : UIViewController
	{
		Model model;

		public GameOptionsVC (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// The board screen that opened this sheet; the caller assigns it and each button handler
		/// reads it.
		/// </summary>
		public BoardVC BoardVC { get; set; }

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			EdgesForExtendedLayout = UIRectEdge.None;

			model = new Model ();

			LoadResources ();
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			// Each row's height constraint is resized from a base of 60, and the returned value
			// replaces its constant.
			constraintResignHeight.Constant = Constrains.resizeTag(new[] { constraintResignHeight }, 60);
			constraintDrawHeight.Constant = Constrains.resizeTag(new[] { constraintDrawHeight }, 60);
			constraintExportHeight.Constant = Constrains.resizeTag(new[] { constraintExportHeight }, 60);
			constraintChangeBPHeight.Constant = Constrains.resizeTag(new[] { constraintChangeBPHeight }, 60);

			// Fonts start from 20, and false is passed as the iPad flag for every control here.
			Constrains.resizeFont(lblMana, 20, false);
			Constrains.resizeFont(btnOfferDraw, 20, false);
			Constrains.resizeFont(btnResign, 20, false);
			Constrains.resizeFont(btnExport, 20, false);
			Constrains.resizeFont(btnChangeBP, 20, false);
			Constrains.resizeFont(btnWin, 20, false);
			Constrains.resizeFont(btnDraw, 20, false);
			Constrains.resizeFont(btnLose, 20, false);
		}

		[Action ("onClickOfferDraw:")]

		void onClickOfferDraw (NSObject sender) { 
			// Yes path: the sheet is popped first, then the board is asked to offer the draw.
			Action save = delegate { 
				this.NavigationController.PopViewController (true);
				this.BoardVC.OfferDraw();
			};

			// During a tutorial the tap itself is reported with the button's colour key, before
			// any choice is made.
			if (BoardVC.BoardPos.tutorialStepActive())
				BoardVC.BoardPos.tutorialStepSuccess(BusinessInformation.colorButtonOfferDraw);
		
			Action InfoSave = delegate {
				this.Info (save, this);
			};

			UIAlertView logginAlert = new UIAlertView ();
			logginAlert.Title = BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_OFFER_DRAW");
			logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_YES"));
			logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_NO"));
			logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_INFO"));
			// Buttons are indexed in the order they were added: 0 is Yes, 1 is No, and anything
			// else is Info.
			logginAlert.Clicked += (object sender2, UIButtonEventArgs e) => {
				if (e.ButtonIndex == 0) {
					save ();
				} else if (e.ButtonIndex == 1) {
					this.NavigationController.PopViewController (true);

					// On No a tutorial step is still reported, without a colour key.
					if (BoardVC.BoardPos.tutorialStepActive ())
						BoardVC.BoardPos.tutorialStepSuccess ();
				} else {
					InfoSave();
				}
			};

			logginAlert.Show ();			
		}

		[Action ("onClickChangeBP:")]

		void onClickChangeBP (NSObject sender) {
			if (BoardVC.BoardPos.tutorialStepActive())
				BoardVC.BoardPos.tutorialStepSuccess(BusinessInformation.colorButtonChangeBackground);

			Action save = delegate () { 
				// The stored pattern is reduced modulo 27 and then incremented, so a non-negative
				// stored value becomes 1 to 27. For example, 27 becomes 0 and is stored as 1, and
				// 5 becomes 6.
				var BP = (((LocalStorageFile)model.getData ()).BoardPattern) % 27;
				var v = Constants.getChessBackgrounds ();

				((LocalStorageFile)model.getData ()).BoardPattern = ++BP;

				// The background list's default index follows the new pattern before the list is
				// cached or dropped.
				v.IndexOfDefaultValue = BP;

				if (BP == 0) {
					SharedCache.CacheItems<ChessBackground>(SharedCache.ChessBackgroundKey, v, true);
				} else {
					SharedCache.RemoveCache(SharedCache.ChessBackgroundKey);
				}

				LocalStorageFile localStorageFile = ((LocalStorageFile)model.getData ());

				// The changed file is saved locally only; then the board redraws its background
				// and the sheet closes.
				model.saveOnlyLocal (localStorageFile);
				BoardVC.ChangeBoardBackground ();
				this.NavigationController.PopViewController (true);
			};

			Action InfoSave = delegate {
				this.Info (save, this);
			};

			// The change is offered when mana is above 2000, or when a role is in memory and it is
			// not "member"; everyone else gets the not-enough message.
			if ((((LocalStorageFile)model.getData ()).Mana > 2000) ||
				(LocalDataManager.RoleInMemory != null && LocalDataManager.RoleInMemory.Role != "member")) {

				UIAlertView logginAlert = new UIAlertView ();
				logginAlert.Title = BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_CHANGE_BACKGROUND");
				logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_YES"));
				logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_NO"));
				logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_INFO"));
				logginAlert.Clicked += (object sender2, UIButtonEventArgs e) => {
					if(e.ButtonIndex == 0) {
						// Below 2000 mana, which is reachable only through the role test, Ask
						// confirms first; at 2000 or more the change is made at once.
						if((((LocalStorageFile)model.getData ()).Mana < 2000)) {
							LocalStorageFile localStorageFileVO = (LocalStorageFile)model.getData ();

							this.Ask (localStorageFileVO, BusinessInformation.BoardPattern, save, this);
						} else {
							save ();
						}
					} else if (e.ButtonIndex == 1) {
						this.NavigationController.PopViewController (true);

						// On No during a tutorial, the board's buttons are shown again instead of
						// a step being reported.
						if (BoardVC.BoardPos.tutorialStepActive ()) {
							var chessView = BoardVC.ChessView;
							chessView.showButtons ();
						}
					} else {
						InfoSave();
					}
				};
				logginAlert.Show ();
			} else {
				UIAlertView logginAlert = new UIAlertView ();
				logginAlert.Title = BusinessInformation.GetTranslationByLanguage ("MANA_NOT_ENOUGH_FOR_THAT");
				logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_OK"));
				logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_INFO"));
				logginAlert.Clicked += (object sender2, UIButtonEventArgs e) => {
					if(e.ButtonIndex == 0) {
						this.NavigationController.PopViewController (true);
					} else {
						// Without the mana the info only explains; the background stays.
						this.Info (() => this.NavigationController.PopViewController (true), this);
					}
				};
				logginAlert.Show ();
			}
		}

		[Action ("onClickResign:")]

		void onClickResign (NSObject sender) { 
			if (BoardVC.BoardPos.tutorialStepActive())
				BoardVC.BoardPos.tutorialStepSuccess(BusinessInformation.colorButtonResign);

			// Resigning pops the sheet before the board handles the resignation.
			Action save = delegate () { 
				this.NavigationController.PopViewController (true);
				BoardVC.GameResignation ();
			};

			Action InfoSave = delegate {
				this.Info (save, this);
			};

			UIAlertView logginAlert = new UIAlertView ();
			logginAlert.Title = BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_RESIGN");
			logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_YES"));
			logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_NO"));
			logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_INFO"));
			logginAlert.Clicked += (object sender2, UIButtonEventArgs e) => {
				if (e.ButtonIndex == 0) {
					save ();
				} else if (e.ButtonIndex == 1) {
					this.NavigationController.PopViewController (true);

					if (BoardVC.BoardPos.tutorialStepActive ())
						BoardVC.BoardPos.tutorialStepSuccess ();
				} else {
					InfoSave();
				}
			};
			logginAlert.Show ();	
		}

		[Action ("onClickExport:")]

		void onClickExport (NSObject sender) { 
			// Export follows the same Yes/No/Info flow as offering a draw and ends in
			// BoardVC.GameExport.
			Action save = delegate () { 
				this.NavigationController.PopViewController (true);
				BoardVC.GameExport ();
			};

			if (BoardVC.BoardPos.tutorialStepActive())
				BoardVC.BoardPos.tutorialStepSuccess(BusinessInformation.colorButtonExport);

			Action InfoSave = delegate {
				this.Info (save, this);
			};

			UIAlertView logginAlert = new UIAlertView ();
			logginAlert.Title = BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_EXPORT_GAME");
			logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_YES"));
			logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_NO"));
			logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_INFO"));
			logginAlert.Clicked += (object sender2, UIButtonEventArgs e) => {
				if (e.ButtonIndex == 0) {
					save ();
				} else if (e.ButtonIndex == 1) {
					this.NavigationController.PopViewController (true);

					if (BoardVC.BoardPos.tutorialStepActive ())
						BoardVC.BoardPos.tutorialStepSuccess ();
				} else {
					InfoSave();
				}
			};

			logginAlert.Show ();	
		}

		[Action ("onClickWin:")]

		void onClickWin (NSObject sender) { 
			if (BoardVC.BoardPos.tutorialStepActive())
				BoardVC.BoardPos.tutorialStepSuccess(BusinessInformation.colorButtonWin);

			this.NavigationController.PopViewController (true);
			// Simulates a win by ending the game with the colour
			// BoardPosition.GET_PLAYER1_COLOR(0) returns; the two false flags are passed to
			// HandleGameOver as they are.
			BoardVC.HandleGameOver (BoardPosition.GET_PLAYER1_COLOR(0), false, false);
		}

		[Action ("onClickDraw:")]

		void onClickDraw (NSObject sender) { 
			if (BoardVC.BoardPos.tutorialStepActive())
				BoardVC.BoardPos.tutorialStepSuccess(BusinessInformation.colorButtonDraw);

			this.NavigationController.PopViewController (true);
			// A simulated draw ends nothing: the game-over flag is cleared and the bot is asked to
			// move.
			BoardVC.BoardPos.toggleGameOver (false);

			BoardVC.botPlays();
		}

		[Action ("onClickLose:")]
		void onClickLose (NSObject sender) { 
			// Unlike win and draw, this pops the sheet before the tutorial is told.
			this.NavigationController.PopViewController (true);

			if (BoardVC.BoardPos.tutorialStepActive()) {
				BoardVC.BoardPos.tutorialStepSuccess(BusinessInformation.colorButtonLose);
				// In a tutorial the board is flagged as game over and a second step is reported
				// before HandleGameOver runs.
				BoardVC.BoardPos.toggleGameOver (true);
				BoardVC.BoardPos.tutorialStepSuccess();
			}

			BoardVC.HandleGameOver (BoardPosition.GET_PLAYER2_COLOR(0), false, false);
		}

		private void LoadResources() {	
			lblMana.Text = BusinessInformation.GetTranslationByLanguage ("MENU_MANA");
			btnOfferDraw.SetTitle(BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_OFFER_DRAW"), UIControlState.Normal);
			btnResign.SetTitle(BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_RESIGN"), UIControlState.Normal);
			btnExport.SetTitle(BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_EXPORT_GAME"), UIControlState.Normal);
			btnChangeBP.SetTitle(BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_CHANGE_BACKGROUND"), UIControlState.Normal);
			btnWin.SetTitle(BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_SIMULATE_WIN"), UIControlState.Normal);
			btnDraw.SetTitle(BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_SIMULATE_DRAW"), UIControlState.Normal);
			btnLose.SetTitle(BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_SIMULATE_LOSE"), UIControlState.Normal);
		}

		#region -->> Designer generated code

		[Outlet]
		UIKit.UIButton btnChangeBP { get; set; }

		[Outlet]
		UIKit.UIButton btnDraw { get; set; }

		[Outlet]
		UIKit.UIButton btnExport { get; set; }

		[Outlet]
		UIKit.UIButton btnLose { get; set; }

		[Outlet]
		UIKit.UIButton btnOfferDraw { get; set; }

		[Outlet]
		UIKit.UIButton btnResign { get; set; }

		[Outlet]
		UIKit.UIButton btnWin { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint constraintChangeBPHeight { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint constraintDrawHeight { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint constraintExportHeight { get; set; }

		[Outlet]
		UIKit.NSLayoutConstraint constraintResignHeight { get; set; }

		[Outlet]
		UIKit.UILabel lblMana { get; set; }

		void ReleaseDesignerOutlets ()
		{
		}

		#endregion

		// Explains the options, then asks again.
		void Info (Action confirm, UIViewController controller)
		{
			// Yes (index 0) runs the action passed in; No pops the sheet without running it.
			var alert = new UIAlertView (BusinessInformation.GetTranslationByLanguage ("BUTTON_INFO"), BusinessInformation.GetTranslationByLanguage ("GAMEOPTIONS_INFO"), null, BusinessInformation.GetTranslationByLanguage ("BUTTON_YES"), BusinessInformation.GetTranslationByLanguage ("BUTTON_NO"));
			alert.Clicked += (sender, e) => {
				if (e.ButtonIndex == 0)
					confirm ();
				else
					controller.NavigationController.PopViewController (true);
			};
			alert.Show ();
		}

		// Asks whether the item may be had with the mana there is.
		void Ask (LocalStorageFile data, string item, Action onOk, UIViewController controller)
		{
			// The title is the translation of the item key, and the body shows the current mana
			// after the translated mana label and ": ".
			var alert = new UIAlertView (BusinessInformation.GetTranslationByLanguage (item), BusinessInformation.GetTranslationByLanguage ("MENU_MANA") + ": " + data.Mana, null, BusinessInformation.GetTranslationByLanguage ("BUTTON_YES"), BusinessInformation.GetTranslationByLanguage ("BUTTON_NO"));
			alert.Clicked += (sender, e) => {
				// Index 0 is Yes and runs onOk; any other choice closes the sheet.
				if (e.ButtonIndex == 0)
					onOk ();
				else
					controller.NavigationController.PopViewController (true);
			};
			alert.Show ();
		}

		private void OK (object sender, EventArgs e)
		{
			this.NavigationController.PopViewController (true);
		}
    }
}
