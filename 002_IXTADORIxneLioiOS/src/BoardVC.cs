using System;
using System.Drawing;
using System.Collections.Generic;
using System.Threading;
using Foundation;
using UIKit;
using Chess;
using AudioToolbox;
using CoreGraphics;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using IXTADOR.IxneLio.Shared.Business.Platform;
using IXTADOR.IxneLio.Shared.Business2;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.GameLogic.Business;
using System.Linq;

namespace IXTADOR.IxneLio.iOS
{
	[Register("BoardVC")]
	public partial class BoardVC : UIViewController
	{
		const float animationSpeed = 1f; // Animation speed for all animations 1 = normal speed

		Model model;
		NSObject observer;
		NSObject connectionObserver;
		bool showingOptions;

		// Views scrollview
		public bool forceShowMeter;

		UIImageView trophyView;
		static Random random;
        Chess.TimedGame game;
		int computerColor;
		bool snapBack;
		float screenWidth;
		float screenHeight;
		const float navbarHeight = 43;
		bool scrollViewActive;
		public float scrollviewOffset;
		int meterState;
		int months;
		int topMargin;

		//Colors
		UIColor backgroundColor;

		BoardView boardView;
		PlayerView topPlayerView;
		PlayerView bottomPlayerView;
		UIScrollView scrollView;
		MeterView meterView;
		UILabel sideToMoveLabel;
		UIView separatorView;

		// Rallara tutorial view
		string rallaraAge;
		UIImageView bubbleView;
		UILabel bubbleText;
		bool showInitialHelp;

		// Banner view
		UIView bottomBanner;
		UILabel bannerTitle;
		BtnBannerText btnBannerText;
		UIButton bannerButton;
		int points;
		const int MoveSoundCount = 12;
		const int CaptureSoundCount = 8;
		static List<SystemSound> MoveSounds;
		static List<SystemSound> CaptureSounds;
		SystemSound UseBrainPower;
		SystemSound TrophyRewarded;

		int resignCounter,drawCounter;
		bool ignoreBestMove;

		// What to ask for hint
		public bool FakeWin, FakeDraw, FakeLose;

		// Rapid chess
		List<HintMove> hintInfo;
		bool hintSearchInProgress;
		bool ignoreEngineHintOutput;

		const string IPhoneOSName = "iOS";
		ChessEngine engine;
		int playedMovesCount;
		int currentMove, currentScore;
		int lastEngineKey;
		uint lastBoardKey;
		string saveGameAfterMove;
		List<LocalizedProduct> products = Utils.GetLocalizedProducts();

		public BoardVC(IntPtr handle) : base(handle)
		{
		}

		public List<HintMove> HintInfo {
			set {
				hintInfo = value;
			}
		}

		public void backButtonClicked()
		{
			NavigationController.PopViewController(true);
		}

		public override void ViewDidLoad()
		{ 
			model = Model.Instance;
			observer = NSNotificationCenter.DefaultCenter.AddObserver(new NSString(Constants.ManaChangedNotification), ManaChanged);
			connectionObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString(Constants.ConnectionChangedNotification), ConnectionChanged);

			base.ViewDidLoad();

			// Sounds and trophy frames are loaded once; trophyView being null marks the first
			// load.
			if (trophyView == null) {
				// Load animation content
				MoveSounds = new List<SystemSound>();
				for (int i = 1; i <= MoveSoundCount; i++)
					MoveSounds.Add(Platform.S.LoadSystemSound("stone_2_low.wav"));
				CaptureSounds = new List<SystemSound>();
				UseBrainPower = Platform.S.LoadSystemSound("Brain_Power_Used.wav");
				TrophyRewarded = Platform.S.LoadSystemSound("Trophy_Rewarded.wav");
				trophyView = new UIImageView(new CGRect(0, 0, 320, 325));
				var array = new List<UIImage>();
				// Trophy frames are numbered 0 to 32 and appended straight after "Trophy000", so
				// frame 12 is "Trophy00012.png".
				for (int i = 0; i < 33; i++)
					array.Add(UIImage.FromFile("Images/Trophy/Trophy000" + i + ".png"));
				trophyView.Image = array[0];
				trophyView.AnimationImages = array.ToArray();
				// All 33 frames play once over 2.5 seconds, about 76 ms per frame.
				trophyView.AnimationDuration = 2.5;
				trophyView.AnimationRepeatCount = 1;
				random = new Random();
			}

			// The user plays White against the engine.
			screenWidth = (float)View.Frame.Width;
			screenHeight = (float)View.Frame.Height;
			computerColor = Pieces.Black;
			game = new TimedGame(1 - computerColor);
			engine = new ChessEngine();
			Engine.BoardViewController = this;
			SetupViews();
			CreateMessageViews();
			boardView.Game = game;
			BoardPos = new BoardPosition(game);
			if (((LocalStorageFile)model.getData()).BoardPattern > 0)
				ChangeBoardBackground();
			NavigationItem.LeftBarButtonItem = new UIBarButtonItem(BusinessInformation.GetTranslationByLanguage("MENU_TITLE"), UIBarButtonItemStyle.Plain, (sender, e) => onClickMenu());
			NavigationItem.RightBarButtonItem = new UIBarButtonItem(BusinessInformation.GetTranslationByLanguage("GAMEOPTIONS_TITLE"), UIBarButtonItemStyle.Plain, (sender, e) => ShowOptions());

			// If we have returned from background, restart the animation
			if (boardView.Game.Animating)
				boardView.DoMove(boardView.Game.Animation.Move, boardView.Game.Animation.Score);

			// Create banner that will show bottom of screen if requested
			if (bottomBanner == null)
				CreateBanner();

			// Start Rallara tutorial process
			if (showInitialHelp)
				StartTutorial();
		}

		void StartTutorial()
		{
            ShowBubble(Strings.TutorialHistory, 3.6f);
			game.Reset();
			engine.Request("position " + game.Fen);
			boardView.Game = game;
			boardView.BorderWidth = 0;
			ShowRallara();
			scrollView.ContentOffset = new CGPoint(x: 0, y: topMargin/2);
			SetupViews();
			// Required so VC is marked dirty
			NavigationController.TopViewController.ViewDidAppear(true);
		}

		void ShowUndoPopUp(Action accept, Action cancel)
		{
			showingOptions = true;
			string question = String.Format("Do you really want To spend \u2022 {0} and an undo to get a hint about your move? ", Constants.UndoCost);
			string[] buttons;
			int height;
			if (model.Visits == 0) {
				buttons = new[] { Strings.OKayLetsDoIt, Strings.Cancel };
				height = 300;
			}
			else {
				buttons = new[] { Strings.OKayLetsDoIt, Strings.LearnAboutUndo, Strings.Cancel };
				height = 350;
			}
			// Accept runs the undo, "learn" only shows the explanatory bubble, and any other
			// choice cancels; showingOptions blocks board touches until one is picked.
			OverlayView.Show(this.View, question, buttons, 260, height, (text) =>
			{
				showingOptions = false;
                if (OverlayView.IsAcceptSelection(text))
                {
					accept();
				} else if (text == Strings.LearnAboutUndo) {
					ShowBubble(Strings.TutorialMana + " " + Strings.TutorialUndo);
				}
				else {
					cancel();
				}
			});
		}

		/*
		 * Started from BoardListVC.onClickContinue()
		 * Occurs when user clicks on a game in the List view
		 */
		public override void ViewWillAppear(bool animated)
		{
			// This is done because we only get real error when trying to pass the attribute through the convenience constructor
			engine.CorrectAngleBrackets = model.CorrectAngleBrackets;
			base.ViewWillAppear(animated);
		}

		public override void ViewDidAppear(bool animated)
		{
			// A fresh completion source is created on each appearance so no hint from an earlier
			// visit is awaited.
			HintHandler.ConsideringHint = new TaskCompletionSource<Chess.HintMove>();
			RestorePaths();

            bubbleView.Alpha = 0;
            UIView.Animate(animationSpeed, delegate {
                bubbleView.Alpha = 1;
            }, delegate {
            });
			ignoreBestMove = false;
			StartThinking();
        }

		public override void ViewWillDisappear(bool animated)
		{
			View.Window.RootViewController.OverrideUserInterfaceStyle = UIUserInterfaceStyle.Unspecified;
			base.ViewWillDisappear(animated);

			// Abort search
			AbortSearch();
			// Set after aborting so any engine output still arriving is not played onto a board
			// that is going away.
			ignoreBestMove = true;

			// Remove references to memory consuming things
			HintHandler.ConsideringHint = null;
			game.ClearAnimation();
			boardView.Game = null;
		}

		protected override void Dispose(bool disposing)
		{
			// Both observers are removed here because they were added in ViewDidLoad and would
			// otherwise outlive this controller.
			NSNotificationCenter.DefaultCenter.RemoveObserver(observer);
			NSNotificationCenter.DefaultCenter.RemoveObserver(connectionObserver);
			base.Dispose(disposing);
		}

		public void ManaChanged(NSNotification notification)
		{
			UpdateManaBalanceLabel();
		}

		public void ConnectionChanged(NSNotification notification)
		{
			// Did we just connect? First kickoff takes place in ViewDidAppear()
			if (!Model.Offline && game.SideToMove != computerColor) {
				ignoreBestMove = false;
				StartThinking();
			}
		}

		#region Rallara tutorial animation
		// Rallara tutorial animations

		void ShowBubble(string text, float delay = 0) {
			bubbleText.Text = text;
			bubbleView.Hidden = false;
            UIView.Animate(0.2, delay, UIViewAnimationOptions.CurveEaseOut, delegate {
                bubbleView.Alpha = 1;
            }, delegate {
			});
		}

		[Export("bubbleTimeout")]
		void hideBubble() {
            bubbleView.Hidden = false;
            UIView.Animate(0.1, 0.0, UIViewAnimationOptions.CurveEaseIn, delegate {
                bubbleView.Alpha = 0;
            }, delegate {
			});
		}

		void ShowBanner() {
			UIView.Animate(0.1, 0.0, UIViewAnimationOptions.CurveEaseIn, delegate {
                bottomBanner.Frame = new CGRect(0, View.Frame.Height - Constants.BannerHeight/2, View.Frame.Width, Constants.BannerHeight/2);
			}, delegate {
            });
		}

		void ShowRallara() {
			// First animate the flip effect on the view
			UIView.Transition(View, 0.3, UIViewAnimationOptions.TransitionCurlUp, () =>
			{
			}, null);
		}
		#endregion

		void onClickMenu()
		{
            this.DismissViewController(true, null);
        }

        void SetSideToMoveLabelText()
        {
			if (game.SideToMove == Constants.White)
                sideToMoveLabel.Text = Strings.WhiteToMove;
            else
                sideToMoveLabel.Text = Strings.BlackToMove;        
        }

		/*
		 * Called from board view when human user touches screen
		 * 
		 */
		public void SquareTouched(int square)
		{

			// 1) No point moving with the engine
			// 2) No moving when we are showing options
			// 3) If we don't know the best move, don't allow a move
			if (game.GameOver || showingOptions  || scrollViewActive || !HintHandler.HasData) {
				return;
			}

			int move = boardView.HumanSelect(square);

			if (move != 0) {
				// Do it
				// DoMove() removes the animations we need to start, so play sound and start animations first
				string captures;

				// move & 0x3f takes the low six bits, the destination square in 0 to 63, which is
				// checked for an existing piece.
				if (game.ChessPosition.Pieces[game.ChessPosition.PieceToMove][move & 0x3f] != Pieces.None) {
					captures = "NonPawnCapture: "+Move.NonPawnCapture;
					captures += "LowCapture: " + Move.LowCapture;
					captures += "HighCapture: " + Move.HighCapture;
					captures += "Captures: "+Move.Captures;
					Console.WriteLine("Move was a capture! "+captures);
				} else {
					MoveSounds[random.Next(MoveSounds.Count)].PlaySystemSound();
				}

				if (!FakeWin) {
					float[] scores = HintHandler.GetMainMoveHintScores(game.ChessPosition);
					var defPoints = 0;
					var lastMoveByPlayer = game.ChessPosition.LastMoveMade.SideMoved == Constants.White;
					if (lastMoveByPlayer) {
						// A white move scores 2 when the first hint score is at least the second,
						// otherwise 1; then the move number plus the count of child moves is
						// added. For example, move 10 with 3 children scores 2 + 10 + 3 = 15.
						if (scores[0] >= scores[1])
							defPoints += 2;
						else
							defPoints += 1;
					}
                    var allMoves = game.MainLine.ChildrenOf(game.ChessPosition.LastMoveMade);
                    if (allMoves != null) {
                        var moveCount = allMoves.Count;
                        defPoints += game.MoveNumber + moveCount;
					}
			    	model.AddProgressPoints(defPoints);
					playedMovesCount += 1;
				}

				// Sound and point scoring happen before DoMove, which clears the animation state
				// they rely on.
				DoMove(move);

				if (model.Sound) {
					model.MakeMoveSound();
				}

				// If there is neither a default quest or a path to follow, show banner
				if (HintHandler.OngoingChallengeId == "" && Model.Instance.DefaultQuest < 1)
					ShowBanner();
			}
		}

		/*
		 * Moves a piece from one square to another
		 *
		 * Can be a human or the engine. If the engine passes us a score, then that is used, otherwise we get it.
		 * Initiates a thinking session for the new side to move
		 */
		public void DoMove(int move, int? score = null)
		{
            // Start piece animation (if pendingmove is not move, then we can't be animating
            if (game.PendingMove == 0) {
                // If computer did the move, get score from engine
                if (score == null)
                    score = engine.Score;

                // Tell board about animation
                boardView.DoMove(move, score.Value);

                // Tell the game about animation
                game.DoMoveAnimated(move, score.Value);

				// Set side to move
				SetSideToMoveLabelText();
            } else {
                if (game.Animating)
					Console.WriteLine("DoMoveAnimated() called while animations were playing. Ignored");
                else
					Console.WriteLine("DoMoveAnimated() internal error");
            }

		}

		// Called by board view when it has completed its piece move a animation
		public void MoveAnimationCompleted()
		{
			game.ClearAnimation();
            if (game.GameOver) {
                GameOver();
                SetSideToMoveLabelText();

			}
            UpdateCapturedPieces();

            // On our own tutorial game, after the animation we need to route back to the app home screen
			if (showInitialHelp) {
				showInitialHelp = false;
				if (OverlayView.IsAcceptSelection(Strings.LetsGoPickGame))
				{
					// At this point the board is back to its original state, unless the user is playing a real game, which
					// is our next step. If user closed app in the middle of a real game animation we would have a mess.
					NavigationController.PopViewController(true);
				}		
			}
            topPlayerView.SetNeedsDisplay();
            bottomPlayerView.SetNeedsDisplay();   
			if (!game.GameOver)
				StartThinking();
		}

		void SnapBackToMagnometer(bool force = false)
		{
			// Either not our move or we're changing position in scrollView
			if (snapBack || forceShowMeter || scrollViewActive || Math.Abs(scrollView.ContentOffset.Y - topMargin/2) <= 1) {
				forceShowMeter = false;
				scrollView.SetContentOffset(new CGPoint(x: 0, y: topMargin/2),true);
				SetSideToMoveLabelText();
			}

			snapBack = false;
		}

		// After engine has made its move, OR it's the humans turn to move
		// Called first time from  BoardSelectViewController.ShowCompletedGame(), and after win/lose, new game, and engine moves.
		void StartThinking()
		{
			UpdateHintUndoButtonStates();
			bottomPlayerView.SetNeedsDisplay();
			topPlayerView.SetNeedsDisplay();

			if(saveGameAfterMove!=null)
				SaveGameToClipboard();		

            // Otherwise if the computer knows the best move, make it
			if (!ignoreBestMove) {
				if (game.SideToMove == computerColor)
				{
					// Play a comment every 10 moves
					if (!showingOptions && (game.MoveNumber % 10) == 5 && game.MoveNumber > 1) {
						// The engine score is turned to White's point of view; more than 50 either
						// way picks an ahead or behind comment.
						int score = game.ChessPosition.SideToMove == Constants.White ? engine.Score : -engine.Score;
						if (score > 50)
							ShowBubble(Comments.ComputerAheadComments[random.Next(Comments.ComputerAheadComments.Count)]);
						else if (score < -50)
							ShowBubble(Comments.ComputerBehindComments[random.Next(Comments.ComputerBehindComments.Count)]);
					}
					// Warm up engine to respond quickly
					engine.Request("position " + game.Fen);
					engine.Request("ponder");
				} else {
					// It's our move. Back to meter.
					SnapBackToMagnometer();
					StartHintSearch();
				}
			}
		}

		// Called when new game restarted in middle of analysis
		public void StartHintSearch()
		{
			if (AppDelegate.StartupMode == StartupMode.TestCurrentPosition) {
				if (!game.GameOver)
					engine.Request("go infinite");
				else
					hintSearchInProgress = false;
			} else if (game.Ongoing) {
				if (!game.Animating) {
					if (game.SideToMove != computerColor) {
						if (engine.Ready) {
							hintSearchInProgress = true;
							engine.Request("position " + game.Fen);
							engine.Request("go");
						}
					} else {
						InvokeInBackground(() => {
							// Busy-waits on a background thread until the engine goes idle, then
							// returns to the main thread.
							while (engine.Busy) {} // Wait for engine to finish thinking
							BeginInvokeOnMainThread(() => {
								if (!ignoreBestMove) {
									StartThinking();
								}
							});
						});
					}
				}
			} else {
				hintSearchInProgress = false;
			}
		}

		void AbortSearch()
		{
			// Tell engine to stop (if it's still going)
			if (AppDelegate.StartupMode == StartupMode.TestCurrentPosition) {
				engine.Request("stop");
				hintSearchInProgress = false;
			} else {
				if (hintSearchInProgress) {
					// Interrupt op engine while it's thinking or pondering
					ignoreEngineHintOutput = true;
					InvokeInBackground(() => {
						engine.Request("stop");
						while (engine.Busy) {} // Wait for engine to finish thinking
						BeginInvokeOnMainThread(() => {
							ignoreEngineHintOutput = false;
						});
					});

					hintSearchInProgress = false; // Only true when search is for a hint
				}
			}

			// If we are pondering, stop
			if (engine.LastRequest  == "ponder") {
				engine.Request("stop");
				InvokeInBackground(()=> {
					while (engine.Busy) {} // Wait for engine to finish thinking
				});
			}
		}


		// Receive move from the engine
		public void EngineMove(int move, int score, int key) {
			HintHandler.GetMainMoveHintScores(game.ChessPosition);

            // Make sure move is not negative; scores below 0 are normal
            move = move < 0 ? currentMove - 1: move;

			// Moves that arrive after game over or are illegal in the current position are
			// dropped.
			if (game.GameOver || game.ChessPosition.IsLegal(move) == 0) {
				return;
			} // Hopefully a race condition rather than bug

			// Tell engine to make the same move, so it's set up to ponder in the final position
			engine.Request("position " + game.Fen);

			Action performMove = () => {
				if (ignoreBestMove)
				return;

				// Do move in game
				DoMove(move, score);

				if (model.Sound) {
					model.MakeMoveSound();
				}
				// If human on the move at our experience level, engine can search from branches
				UnownedPlayerRank unownedPlayerRank = model.UnownedRankIndex;
				if (unownedPlayerRank >= 0) {
                    engine.Request("position " + game.Fen);
					engine.Request("multipv " + (Scenario.UnownedPlayerRanks[(int)unownedPlayerRank].BranchCount + 1));
					engine.Request("go infinite");
				}
			};

			Timer timer = null;
			// With a key, the move runs only if no newer key has come in; the timer retries every
			// second until it matches.
			if (key != 0) {
				lastEngineKey = key;
				timer = new Timer(obj => {
					Console.WriteLine("performMove() recv ={0}, key ={1} ", lastEngineKey, key);
					if (lastEngineKey == key) {
						BeginInvokeOnMainThread(performMove);
						timer.Dispose();
					}
				}, null, 1000, 1000);
			} else {
				performMove();
			}
		}
	
		// Called when the user has pressed the undo button, but only if there are undo's available for this period.
		public void UndoMove() {
            // Please note that a number of non-trivial things happen after the move
            // is undone in game. Board is updated, thinking is started etc.
            // Review this if anything breaks.
            // Probably called by StartThinking()

			// Check if nothing to undo, or we are awaiting engine's move
			if (!game.CanUndoMove || game.SideToMove == computerColor)
				return;

			Action performUndo = () =>
				{
					if (ignoreBestMove)
						return;

					// Stored pointer to PlayedGame is used by Challenge. Hope it won't race with us here.
				    model.HintMove(game.PlayedGame);
					// The last captured piece is read before undoing so the board can restore it;
					// with no list, None is passed.
					int capturedPiece = game.ChessPosition.CapturedPieces.Count > 0 ? game.ChessPosition.CapturedPieces[game.ChessPosition.CapturedPieces.Count-1] : Pieces.None;

					game.UndoMove();

					engine.Request("position " + game.Fen);
					boardView.UndoMove(boardView.Game.LastMove, capturedPiece);

					hintSearchInProgress = false;
					StartThinking();
					ShowHint();
					UpdateCapturedPieces();

					SetSideToMoveLabelText();
				};

			// Do actual undo here. Not that the delay ensures that any animations are complete
			Timer timer = null;
			// Each undo bumps the key, so of several quick undos only the last one runs after the
			// 700 ms delay.
			uint key = ++lastBoardKey;
			timer = new Timer(obj => {
				if (lastBoardKey == key) {
					BeginInvokeOnMainThread(performUndo);
					timer.Dispose();
				}
			}, null, 700, 0);
		}

		// Called by move animator after every series of moves (from engine or human)
		public void UpdateCapturedPieces()
		{
            topPlayerView.LastMoveWasCapture = false;

            // Score determines which captures are bad and which are good, and changes from all captures.
            // so update the player views on every move

            int toSquare = Move.GetTo(game.LastMove);
            int playerMoved = game.ChessPosition.SquarePiece(toSquare);
            // Nothing is updated when the destination square is empty.
            if (playerMoved == Pieces.None)
                return;

            // Get any piece flipping (promotion) out of the way
            topPlayerView.Position = game.ChessPosition;
            bottomPlayerView.Position = game.ChessPosition;

            int color = playerMoved & Pieces.ColorMask;

            if (color != computerColor)
                topPlayerView.LastMovePieceFrame = boardView.GetSquareRect(toSquare);
            else
                bottomPlayerView.LastMovePieceFrame = boardView.GetSquareRect(toSquare);

			// Check if captured piece is there
			bool captureHappend = game.ChessPosition.CapturedPieces.Count > 0;

			if (captureHappend) {
                var capturedPiece = game.ChessPosition.CapturedPieces[game.ChessPosition.CapturedPieces.Count - 1];
                var capturedPieceColor = capturedPiece & Pieces.ColorMask;

                // If computer captured our piece, highlight top player
                if (capturedPieceColor != computerColor)
                {
                    topPlayerView.LastMoveWasCapture = true;
                    var x = game.ChessPosition.CapturedPieces.Count - 1;
                    var finalScore = topPlayerView.CalculateScoreTotal();
                    // Pieces 2 and 8 use the promotion threshold of 6.
                    if (capturedPiece == 2 || capturedPiece == 8) {
                        topPlayerView.KingCapThresholdScore(x, finalScore, promoteCapture: 6);    //6(6) For King whose opposite color pawn has been promoted
                    } else {
                        topPlayerView.KingCapThresholdScore(x, finalScore);
                    }
                    topPlayerView.CollectScore(x);
                }
            }
            bottomPlayerView.OpponentColor = topPlayerView.Color;
            topPlayerView.OpponentColor = bottomPlayerView.Color;
        }
        
		//Called by solver moves complete, and restarting tutorial
		public void SaveGameToClipboard()
		{
			saveGameAfterMove = null;
			UIPasteboard.General.String = game.NotationText;
		}

		void GameOver()
		{
			// If this is a flashcard, end the session
			MWViewController.noAnimations = false;

			object[] arguments = {
				new NSNumber(playedMovesCount)
			};

			GameOverFunction(arguments);
			UpdateBanner();
			Helpers.UserDefaults.SetInt(Helpers.UserDefaults.GetInt(Constants.REGISTRATION_ROUNDSPLAYED) + 1, Constants.REGISTRATION_ROUNDSPLAYED);
			RateApp.PerformCheck(View);
		}

		void UpdateBanner()
		{
			switch (DeliberateCoin.Instance.Account.PlatformOs) {
				case IPhoneOSName:
					var isWin = game.TestGameResult == ChessGameResults.WhiteMate || game.TestGameResult == ChessGameResults.BlackMate;
					var isRndType = 0;
					if (isWin) {
						// Only on a mate, picks one of four banner variants, 0 to 3.
						isRndType = random.Next(64) % 4;
					}
					var type = ProductTypes.Hint;
					var name = isRndType==3 ? "Add Time Toppers":"Rapid Advantage";
					var bannerType = 1;
					foreach (LocalizedProduct product in products) {
						if (product.Name.ToLower() == "rapid advantage") {
							name = product.Name;
							type = product.Inventory.InventoryType;
							if(type== ProductTypes.Endgame) {
								bannerType = 0;
							} else {
								bannerType = 1;
							}
						}
					}
                    // bannerType is 0 only when a "rapid advantage" product of endgame type is
                    // found; otherwise the fixed control text is shown.
                    if (bannerType == 0){
						bannerTitle.Text = name+":";
						if (isWin) {
							if (isRndType == 3) {
								bannerTitle.Text = bannerTitle.Text + Strings.BUPageTitleAddTime;
								btnBannerText.Text = Strings.BUPageContentAddTime;
							}
							else if (isRndType == 1) {
								bannerTitle.Text = bannerTitle.Text + Strings.BUPageTitleAddBudget;
								btnBannerText.Text = Strings.BUPageContentAddBudget;
							}
							 else if (isRndType == 2) {
								bannerTitle.Text = bannerTitle.Text + Strings.BUPageTitleAddHint;
								btnBannerText.Text = Strings.BUPageContentAddHint; ;
							}
							else if (isRndType == 0) {
								bannerTitle.Text = bannerTitle.Text + Strings.BUPageTitleAddControl;
								btnBannerText.Text = Strings.BUPageContentAddControl; ;
							}
				}
				else {
					bannerTitle.Text = bannerTitle.Text + Strings.BUPageTitleAddControl;
					btnBannerText.Text = Strings.BUPageContentAddControl;
				}
					}else{
						bannerTitle.Text = Strings.BUPageTitleAddControl;
						btnBannerText.Text = Strings.BUPageContentAddControl;
					}
                    break;
            }
		}

		#region terminate game
		/*
		 * Stops thinking and invokes win animation
		 */
		public void HandleWin()
		{
			game.TestGameResult = ChessGameResults.BlackMate;
			GameOver();
			UpdateBanner();
			WinAnimation();

			SetSideToMoveLabelText();
		}

		/*
		 * Stops thinking and show lose/resign animation
		 */
		public void HandleLose()
		{
			game.TestGameResult = ChessGameResults.WhiteMate;
            resignCounter--;

            GameOver();
			SnapBackToMagnometer(true);
			SetSideToMoveLabelText();
		}

		public void HandleDraw()
		{
			game.TestGameResult = ChessGameResults.ThreefoldRepetition;

			drawCounter--;

			GameOver();
			SnapBackToMagnometer(true);
			SetSideToMoveLabelText();
		}

		// Called by Meterview when user click
		public void OfferDraw()
		{
			game.TestGameResult = ChessGameResults.ThreefoldRepetition;

			GameOver();
			snapBack = true;
			SetSideToMoveLabelText();
		}

		public void Resign()
		{
			game.TestGameResult = ChessGameResults.WhiteMate;
			--resignCounter;

			GameOver();
			snapBack = true;

			SetSideToMoveLabelText();
		}
		#endregion


		#region setup UI
		void CreateBanner()
		{
            
			// The banner starts at y 900, below the screen, and ShowBanner slides it up.
			bottomBanner = new UIView(new CGRect(0, 900, 500, Constants.BannerHeight));
			bottomBanner.Layer.CornerRadius = bottomBanner.Frame.Size.Height/8;
			bottomBanner.ClipsToBounds = true;
			bottomBanner.BackgroundColor = Constants.DarkBackground;
			Add(bottomBanner);

			bannerTitle = new UILabel(new CGRect(20, 10, 240, 30));
			bannerTitle.AutoresizingMask = UIViewAutoresizing.None;
			bannerTitle.AutosizesSubviews = false;
			bannerTitle.BackgroundColor = UIColor.Clear;
			bannerTitle.LineBreakMode = UILineBreakMode.TailTruncation;
			bannerTitle.MinimumFontSize = 10.0f;
			bannerTitle.TextAlignment = UITextAlignment.Left;
			bannerTitle.Font = Font.Of(18);
			bannerTitle.TextColor = Constants.NavbarTextColor;
			bottomBanner.AddSubview(bannerTitle);

			btnBannerText =new BtnBannerText(new CGRect(20, 40, 200, 60));
			btnBannerText.BackgroundColor = Constants.DarkBackground;
			bottomBanner.AddSubview(btnBannerText);

			bannerButton = new UIButton(new CGRect(260, 30, 200, 60));			
			bannerButton.BackgroundColor = UIColor.FromWhiteAlpha(0.15f, 0.5f);
			bannerButton.TouchUpInside += delegate { 
				
				// The button title acts as state: "Okay" buys and hides the banner, and any other
				// title opens the unlock screen.
				if(bannerButton.TitleLabel.Text ==Strings.Okay) {
                    bottomBanner.Frame = new CGRect(0, View.Frame.Height, View.Frame.Width, Constants.BannerHeight);
					bannerButton.TitleLabel.Text = Strings.Saved;
					BuyOrSubscribePressed();
				}else {
					model.StopActivityIndicator();
					ShowUpgrade(null);
				}				
			};
			
			bannerButton.SetTitle(Strings.Okay, UIControlState.Normal);
			bottomBanner.AddSubview(bannerButton);
		}

		void WinAnimation()
		{
			// First animate the flip effect on the view
			Boolean flipFlop = game.MoveNumber % 2 == 0;

			// The trophy animation plays only when the move number is even.
			if (flipFlop) {
				UIView.Animate(animationSpeed, 0f, UIViewAnimationOptions.TransitionCurlUp, delegate {
					if (trophyView!=null)
						trophyView.Frame = new CGRect(x: 15, y: topMargin + 120, width: 295, height: 325);
				}, delegate {
					trophyView.StartAnimating();
				});
			}
		}

		void SetupViews()
		{
			var boardSize = screenWidth - 10;

			switch (MWViewController.screenType) {
				case MWViewController.ScreenType.Iphone4:
					topMargin = 80;
					break;
				case MWViewController.ScreenType.Iphone5:
					topMargin = 115;
					break;
				case MWViewController.ScreenType.Iphone6:
					topMargin = 140;
					break;
				case MWViewController.ScreenType.Iphone6plus:
					boardSize = 425;
					topMargin = 160;
					break;
				default:
					topMargin = 40;
					break;
			}

			// Scroll offset is added after the per device margin, so every view below moves with
			// it.
			topMargin += (int)scrollviewOffset;
			CreateScrollView();
			var headerHeight = 50;
			var meterHeight = 50;

			meterView = new MeterView(this, new CGRect(0, topMargin-50, screenWidth, meterHeight), null);
			meterView.BackgroundColor = UIColor.White;
			meterView.Refresh(null);
			meterView.undoButton.TouchUpInside += (sender, e) => ShowUndoPopUp(UndoMove, () => {});
			meterView.hintButton.TouchUpInside += (sender, e) => {
				if (meterView.HintButtonBadge.Use())
					ShowHint();
			};
			scrollView.Add(meterView);

			// Top player
			CreateTopPlayerView(scrollView);


			// Board
			boardView = new BoardView(new CGRect(0, topMargin+ headerHeight, boardSize, boardSize));
            boardView.BackgroundColor = UIColor.Clear;
            boardView.Board = this;
            boardView.CutstomColor = false;
			// Only when neither colour is pure black does the board switch to custom colours, the
			// dark style and the chosen piece prefix.
			if (model.BoardDarkColor != "#000000" && model.BoardLightColor != "#000000") {
				var app = UIApplication.SharedApplication;
				app.StatusBarStyle = UIStatusBarStyle.LightContent;
				Model.Instance.UserInterfaceStyle = UIUserInterfaceStyle.Dark;
				boardView.BlackSquareColor = model.ToColor(model.BoardLightColor);
				boardView.WhiteSquareColor = model.ToColor(model.BoardDarkColor);
				boardView.CutstomColor = true;
				boardView.BoardPrefix = model.BoardPrefix;
			} else {
				boardView.BlackSquareColor = model.ToColor(model.BoardLightColor);
				boardView.WhiteSquareColor = model.ToColor(model.BoardDarkColor);
			}
			scrollView.Add(boardView);

			// Bottom player
			CreateBottomPlayerView(scrollView);

			// Separator
			CreateSeparatorView(scrollView);
		}

		void CreateScrollView()
		{
			scrollView = new UIScrollView();
			scrollView.AlwaysBounceVertical = true;
			scrollView.Frame = new CGRect(0, 0, screenWidth, screenHeight);
			scrollView.ContentSize = new CGSize(screenWidth, screenHeight);
			View.AddSubview(scrollView);

			// Track scroll starting and stopping
			scrollView.DraggingStarted += (object sender, EventArgs e) => { scrollViewActive = true; };
			// The scroll is marked inactive once deceleration starts, so touches work again before
			// it stops.
			scrollView.DecelerationStarted += (object sender, EventArgs e) => { scrollViewActive = false; };
			scrollView.DecelerationEnded += (object sender, EventArgs e) => { scrollViewActive = false; };
			scrollView.ScrollAnimationEnded += (object sender, EventArgs e) =>
			{ 
                scrollViewActive = false;
				SnapBackToMagnometer(true);
			};
		}
		void CreateMeter(UIView parentView)
		{

		}

		void CreateTopPlayerView(UIView parentView)
		{

			// Used to draw top player when the computer is playing black
			var headerHeight = 50;
			var boardSize = 400;

			topPlayerView = new PlayerView(new CGRect((screenWidth - boardSize) / 2, topMargin , boardSize, headerHeight));
			topPlayerView.Position = game.ChessPosition;
			// Colours are 0 and 1, so 1 minus a colour gives the other side.
			topPlayerView.Color = 1 - game.Color;
			topPlayerView.OpponentColor = topPlayerView.Color;
			topPlayerView.ComputerColor = computerColor;
			topPlayerView.Board = this;
			if (string.IsNullOrEmpty(model.NickName)){ 
				if (model.UserInfo == null || String.IsNullOrEmpty(model.UserInfo.Name))
					topPlayerView.NameText = "Player";
				else topPlayerView.NameText = model.UserInfo.Name;// overriden by MFComputerVsHuman
			}else{ 
				topPlayerView.NameText = model.NickName;
			}
			parentView.Add(topPlayerView);
		}

		void CreateBottomPlayerView(UIView parentView)
		{
			var boardSize = 400;
			var topY = topMargin + 50 + boardView.Frame.Height;
			var footerHeight = 50;

			bottomPlayerView = new PlayerView(new CGRect((screenWidth - boardSize) / 2, topY, boardSize, footerHeight));
			bottomPlayerView.Position = game.ChessPosition;
			bottomPlayerView.OpponentColor = topPlayerView.Color;
			bottomPlayerView.Color = 1 - topPlayerView.Color;
			bottomPlayerView.ComputerColor = computerColor;
			bottomPlayerView.IsBottomPlayer = true;
			bottomPlayerView.Board = this;
			bottomPlayerView.NameText = "Erik Stone";
			parentView.Add(bottomPlayerView);
		}

		void CreateSeparatorView(UIView parentView)
		{
			// Separator
			var boardSize = 400;
			var topY = topMargin+50 + boardView.Frame.Height;
			var footerHeight = 50;

			separatorView = new UIView(new CGRect((screenWidth - boardSize) / 2, topY + footerHeight, boardSize, 8));
			separatorView.BackgroundColor = Constants.SeparatorColor;
			parentView.Add(separatorView);
		}


		#endregion

		void UpdateHintUndoButtonStates()
		{
			meterView.SetUndoButtonActive(game.CanUndoMove && game.SideToMove != computerColor);
			meterView.SetHintButtonActive(!game.GameOver);
		}

		void StartBrainPowerConsumptionAnimation(ManaItemBadge manaItemBadge)
		{

		}

		public void HideBrainPowerBalance()
		{
		}

		void UpdateManaBalanceLabel()
		{
		}

		public void GoToStore()
		{
			// Return to board (hint)
			NavigationController.PopViewController(false);
			RemoveFloaterView();

			// Return to board (list)
			NavigationController.PopViewController(true);

			var name = "BrainPowerStoreStartup";
			UIStoryboard storyBoard = UIStoryboard.FromName(name, null);
			var viewController = (StoreVC)storyBoard.InstantiateViewController("StoreVC");
			viewController.Startup = true;
			NavigationController.PushViewController(viewController, true);
		}

		void ReleaseDesignerOutlets()
		{
		}

		// The board's speech bubble and the side-to-move line below the board.
		void CreateMessageViews()
		{
			sideToMoveLabel = new UILabel(new CGRect(0, topMargin + 50 + screenWidth, screenWidth, 30));
			sideToMoveLabel.TextAlignment = UITextAlignment.Center;
			View.AddSubview(sideToMoveLabel);
			SetSideToMoveLabelText();

			bubbleView = new UIImageView(new CGRect(20, topMargin + 120, screenWidth - 40, 100));
			bubbleView.Image = UIImage.FromBundle("bubble");
			bubbleView.Hidden = true;
			bubbleText = new UILabel(new CGRect(15, 10, screenWidth - 70, 80));
			bubbleText.Lines = 0;
			bubbleView.AddSubview(bubbleText);
			View.AddSubview(bubbleView);
		}

		// The board is emptied when the screen goes away (ViewWillDisappear) and filled again here;
		// back from the end screens it starts a new game.
		void RestorePaths()
		{
			if (game.GameOver) {
				game.Reset();
				engine.Request("position " + game.Fen);
				playedMovesCount = 0;
				SetSideToMoveLabelText();
			}
			boardView.Game = game;
		}

		// Shows the engine's first suggestion of its current search once it comes.
		async void ShowHint()
		{
			var hint = await HintHandler.ConsideringHint.Task;
			boardView.ShowHint(hint.Move);
			ShowBubble(String.Format(Strings.HintMove, game.ChessPosition.San(hint.Move)));
		}

		// The end screens go above the board: the summary, and over it the result.
		void GameOverFunction(object[] arguments)
		{
			var won = game.TestGameResult == ChessGameResults.BlackMate;
			var lost = game.TestGameResult == ChessGameResults.WhiteMate;
			if (won)
				LossesStorage.resetLosses();
			else if (lost)
				LossesStorage.addLoss(this);
			model.ShareGameInfo = new ShareGameInfo {
				ShareData = new ShareData { Code = model.CurrentActivity.DescriptionCode, GameLevel = model.CurrentAlgo, Description = model.CurrentActivity.Description, GameYear = model.Person.CurrentProfile.GameYear, PercentCorrect = won ? 100 : lost ? 0 : 50 },
				Result = game.NotationText
			};
			NavigationController.PushViewController(Storyboard.InstantiateViewController("GameOverVC"), false);
			NavigationController.PushViewController(Storyboard.InstantiateViewController(won ? "WinVC" : lost ? "LoseVC" : "DrawVC"), true);
		}

		public BoardPosition BoardPos { get; private set; }

		public MeterView ChessView => meterView;

		public void GameResignation() => Resign();

		public void GameExport() => SaveGameToClipboard();

		public void botPlays() => StartThinking();

		public void HandleGameOver(int winnerColor, bool arg1, bool arg2)
		{
			if (winnerColor == game.Color)
				HandleWin();
			else
				HandleLose();
		}

		void ShowOptions()
		{
			var options = (GameOptionsVC)Storyboard.InstantiateViewController("GameOptionsVC");
			options.BoardVC = this;
			NavigationController.PushViewController(options, true);
		}

		UIImageView backgroundView;

		// The board pattern (1 to 27) is drawn behind the board.
		public void ChangeBoardBackground()
		{
			if (backgroundView == null) {
				backgroundView = new UIImageView(boardView.Frame);
				scrollView.InsertSubviewBelow(backgroundView, boardView);
			}
			backgroundView.Image = UIImage.FromBundle(Constants.getChessBackgrounds()[((LocalStorageFile)model.getData()).BoardPattern - 1].ImageName);
		}

		public void MarkMeterActive()
		{
			meterState = 1;
		}

		// What is asked for stays locked until it is bought: the unlock on the meter's screen, anything else on the
		// upgrade screen; onPurchased runs once a purchase has been provided.
		public void NeedPurchase(string title, Action onPurchased, ProductTypes type, LocalizedProduct product)
		{
			var alert = new UIAlertView(title, String.Format(Strings.NeedPurchase, title), null, Strings.Cancel, Strings.Unlock);
			alert.Clicked += (sender, e) => {
				if (e.ButtonIndex != 1)
					return;
				NSObject purchased = null;
				purchased = NSNotificationCenter.DefaultCenter.AddObserver(InAppPurchaseManager.InAppPurchaseManagerTransactionSucceededNotification, notification => {
					NSNotificationCenter.DefaultCenter.RemoveObserver(purchased);
					onPurchased?.Invoke();
				});
				if (type == ProductTypes.Unlock)
					NavigationController.PushViewController(Storyboard.InstantiateViewController("UnlockMeterVC"), true);
				else
					ShowUpgrade(product);
			};
			alert.Show();
		}

		// The upgrade screen shows the price once the store has told it.
		void ShowUpgrade(LocalizedProduct product)
		{
			model.UpgradeVo.SelectedPid = product?.Pid ?? UpgradeVO.Upgrade;
			NavigationController.PushViewController(Storyboard.InstantiateViewController("UpgradeVC"), true);
			model.GetProducts();
		}

		void BuyOrSubscribePressed()
		{
			NeedPurchase(bannerTitle.Text, null, ProductTypes.Hint, null);
		}

		void RemoveFloaterView()
		{
			foreach (var overlay in View.Subviews.OfType<OverlayView>())
				overlay.RemoveFromSuperview();
		}
	}
}
