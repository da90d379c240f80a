/*
 * Fills a post-game screen from the shared Model's training state. ViewDidLoad runs LoadResources,
 * which sets btn3's title, and on some devices the quote, according to the device. The first
 * ViewDidAppear then runs DoTraining, which overwrites the quote, signature and btn3 according to
 * in_wcp_lessons, currentLevelType, trainingLevel and lastWins, and may mark a course done both on
 * the Model and in preferences. The three actions work from that state: play again saves the game
 * or resets the save flag and pops the navigation stack, share builds a ShareGameInfo, and btn3
 * either loads a training video or clears the training fields and pushes the month selector.
 */
using IXTADOR.IxneLio.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using UIKit;
using static IXTADOR.IxneLio.Shared.StringFormatting;
using static IXTADOR.IxneLio.Shared.NamesOf;

namespace IXTADOR.IxneLio.iOS
{
    [Register("LoseVC")]
    public partial class LoseVC : UIViewController
    {
        /// <summary>
        /// Assigned in ViewDidLoad before LoadResources, which reads it at once.
        /// </summary>
        Model model;
        /// <summary>
        /// Compared with AD_TRAINING_REPLAY in both LoadResources and DoTraining to decide whether
        /// btn3 is shown.
        /// </summary>
        int _levelSelected;
        IXTADOR.IxneLio.Shared.Business.CustomApi.ShareGameInfo shareGameInfo;

        /// <summary>
        /// shouldGameBeSaved is set by DoTraining and read by onClickPlayAgain; trainingDone limits
        /// DoTraining to the first appearance.
        /// </summary>
        bool shouldGameBeSaved, showReplayButton, trainingDone;

        public LoseVC(IntPtr handle) : base(handle) { }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            model = Model.Instance;
            LoadResources();
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Runs on the first appearance only: DoTraining changes the level type it reads, and
            // the advice and save flag it set stay when the screen shows again.
            if (!trainingDone)
                DoTraining();
            trainingDone = true;
        }

        [Action("onClickPlayAgain:")]
        void onClickPlayAgain(NSObject sender)
        {
            // Saves the current game id and PGN with true when DoTraining asked for it; otherwise
            // it resets the Model's save request.
            if (shouldGameBeSaved)
                model.SaveGame(model.CurrentGameId, model.CurrentGamePgn, true);   // save game
            else
                model.ResetShouldSaveGame();

            List<UIViewController> viewControllers = NavigationController.ViewControllers.ToList();
            // The navigation controller is held in a local because popping this controller can
            // leave its NavigationController property null.
            var navigationController = NavigationController;

            //this is ok because the "game vc" is the first item in the navigation stack
            for (int i = viewControllers.Count - 1; i >= 0; i--)
                if ((viewControllers[i] as BoardVC) == null) //loop though the viewcontrollers untill we reach the "previous" GameVC
                    navigationController.PopViewController(true);
                else
                    navigationController.PopViewController(true);
        }

        [Action("onClickShare:")]
        void onClickShare(NSObject sender)
        {
            // The share content is a PNG written to temp_image.png, a heading, and a result
            // sentence with AppxConstants.hashTag and model.CurrentAlgo interpolated.
            shareGameInfo = new IXTADOR.IxneLio.Shared.Business.CustomApi.ShareGameInfo
            {
                Failure = "Failure to share",
                FileExtension = "png",
                FilePath = "temp_image.png",
                Heading = Sharing.LearnFromLostGame,
                Result = $"I just lost a game in the app World Chess Progress{AppxConstants.hashTag} because I played against Level {model.CurrentAlgo}."
            };
            System.Diagnostics.Debug.WriteLine("if Robin can see this it's working");
            CommonEffectsHandler.ShareGame(this, this.View, sender, shareGameInfo: shareGameInfo);
        }

        [Action("onClickButton3:")]
        async void onClickButton3(NSObject sender)
        {
            // Cleared on every path, before the title decides anything.
            model.training_content_replay = false;
            // Only the exact title matches, so the two-line Beginners Course title that
            // LoadResources sets, if DoTraining leaves it, takes the reset path below.
            if (btn3.CurrentTitle == "Watch training video")
            {
                model.LoadSingleVideo($"{model.BaseUrl()}/getContent.aspx", this);
                return;
            }

            // Resets the training plan fields to zero and empty strings before going to the month
            // selector, whose ViewDidLoad turns trainingPlanMode back on.
            model.trainingPlanMode = false;
            model.crossReferenceForAudioVideo = "";

            System.Diagnostics.Debug.WriteLine("if Robin can see this it's working");
            model.trainingLevel = 0;
            model.currentMonth = 0;
            model.currentLevelType = 0;
            model.groupOrClubCode = "";

            // The awaited task is already complete once the push starts, so the method ends right
            // away.
            await FullResetAND_GoTo_MonthSelector();
        }

        private void DoTraining()
        {
            System.Diagnostics.Debug.WriteLine("if Robin can see this it's working");

            string appstore = "";
            switch (model.GetDevice())
            {
                case AppxConstants.debugDevice:
                    appstore = " available on the Apple Store";
                    break;
                default:
                    appstore = " available in the Play Store";
                    break;
            }

                    // The lessons branch returns early, so shouldGameBeSaved stays false.
                    if (model.in_wcp_lessons)
                    {
                        // At the replay level btn3 is hidden and disabled; otherwise it is shown
                        // titled Watch training video.
                        if (_levelSelected == AppxConstants.AD_TRAINING_REPLAY)
                        {
                            btn3.Alpha = 0;
                            btn3.Enabled = false;
                            showReplayButton = false;

                            lblQuote.Text = "This is the end of the entire training.";
                            // The split is on a backslash followed by n, which this text does not
                            // contain, so the label keeps the whole sentence.
                            String[] parts = lblQuote.Text.Split(new String[] { "\\n" }, StringSplitOptions.None);
                            lblQuote.Text = parts[0];

                            lblSignature.Text = "";
                            model.crossReferenceForAudioVideo = "";
                        }
                        else
                        {
                            btn3.Alpha = 1;
                            btn3.Enabled = true;
                            btn3.SetTitle("Watch training video", UIControlState.Normal);
                            btn3.SetTitle("Watch training video", UIControlState.Highlighted);

                            lblQuote.Text = Os.lnB + "";      // tell the player to try again        
                            lblSignature.Text = "";
                            model.crossReferenceForAudioVideo = "";
                        }
                        return;
                    }

            // Reset before the switch, so only the lastWins == 5 path asks onClickPlayAgain to
            // save the game.
            shouldGameBeSaved = false;
            // Only level types 1 and 0 are handled; any other value leaves the labels and button
            // as LoadResources set them.
            switch (model.currentLevelType)
            {
               case 1:
                        if (model.trainingLevel == 0) // player has beaten the current algorythm lost last game - suggest level 2
                        {
                            // Exactly five wins qualifies; 4 or 6 take the other branch.
                            if (model.lastWins == 5)
                            {
                                model.currentLevelType = 0; // so we don't carry on in preparing for next game, in game VC
                                shouldGameBeSaved = true;
                                string s = null;
                                switch (model.ratingRX)
                                {
                                    case 1:
                                        s = $":: {model.ratingSystemName} $992 (Try again){Os.lnB}Try again to get your 5 in a row.{Os.n}";
                                        break;
                                    default:
                                        s = $":: {model.ratingSystemName} $800 (Try again){Os.lnB}Try again to get your 5 in a row.{Os.n}";
                                        break;
                                }
                                // The second sentence is added after Os.sN and then split off, so
                                // the label keeps only the part before it; an out-of-range
                                // trainingAlgorythm throws on the lookup.
                                lblQuote.Text = $"Well done. Now you know how to reach Level {AppxConstants.training_algorythm_string[model.trainingAlgorythm]}." +
                                                Os.sN + "If you would like to learn how to do this faster then watch the video about Check Play (617 AD).";
                                var str = lblQuote.Text.Split(Os.sN);
                                lblQuote.Text = str[0];

                                btn3.SetTitle("Watch training video", UIControlState.Normal);
                                btn3.SetTitle("Watch training video", UIControlState.Highlighted);
                                    {
                                        // This inner block always runs. AD_done is saved as the
                                        // text "True", and MonthSelectorVC reads _model.AD_done
                                        // for trophy 10.
                                        model.AD_done = true;
                                        lblSignature.Text = "";
                                        model.crossReferenceForAudioVideo = AppxConstants.BC;
                                        model.WriteStringToPreference("AD_done", model.AD_done.ToString());
                                    }
                            }
                            else
                            {
                                string s = null;
                                switch (model.ratingRX)
                                {
                                    case 1:
                                        s = $":: {model.ratingSystemName} $992{Os.lnB}Play another game{Os.n}";
                                        break;
                                    default:
                                        s = $":: {model.ratingSystemName} $800-1{Os.lnB}Play another game{Os.n}";
                                        break;
                                }

                                // Same split: only the first sentence, before Os.sN, reaches the
                                // label.
                                lblQuote.Text = $"Well done. Well out of the five you have won so far.{Os.sN}";
                                lblQuote.Text += $"This time you needed more than {model.lastMoveCount} moves to win. Try to put the opponent under maximum pressure and use discovered checks (see background notes).";
                                var str = lblQuote.Text.Split(Os.sN);
                                lblQuote.Text = str[0];
                                lblSignature.Text = "";
                                model.crossReferenceForAudioVideo = "";     // only observed for last game
                            }
                        }
                        else // lost last game - suggest replay last game
                        {
                            model.LogToString($"{model.trainingLevel}");
                            // Levels 1 to 10 all lead to lastMove; 11 gets the top-level message,
                            // and any other value leaves the screen unchanged.
                            switch (model.trainingLevel)  //case 0 (WC level 1) is fixed. So values for case 1 are as per game4.xml
                            {
                                case 1:
                                    lastMove();
                                    break;
                                case 2:
                                    lastMove();
                                    break;
                                case 3:
                                    lastMove();
                                    break;
                                case 4:
                                    lastMove();
                                    break;
                                case 5:
                                    lastMove();
                                    break;
                                case 6:  //because there is no level 7         
                                    lastMove();
                                    break;
                                case 7:
                                    lastMove();
                                    break;
                                case 8:
                                    lastMove();
                                    break;
                                case 9:
                                    lastMove();
                                    break;
                                case 10:
                                    lastMove();
                                    break;
                                case 11: //i.e serious problem - this is the highest algo!
                                    {
                                        lblQuote.Text = $"Well done for winning a game at level {AppxConstants.training_algorythm_string[model.trainingAlgorythm]}." +
                                                        Os.sN + "If you mainly play in chess clubs then we recommend you play this level a little longer until you are confident.";
                                        var str = lblQuote.Text.Split(Os.sN);
                                        lblQuote.Text = str[0];
                                        // The club's index in the names list gives its country; a
                                        // club name not in the list (-1) gives no country.
                                        if (model.ChessClubCountriesList.ElementAtOrDefault(model.ChessClubNamesList.IndexOf(model.chessClub.fullclubname)) == AppxConstants.USA)//i.e. you are with an American Chess Club
                                        {
                                            btn3.SetTitle("Find a club", UIControlState.Normal);
                                            btn3.SetTitle("Find a club", UIControlState.Highlighted);

                                            lblSignature.Text = $"If you then feel confident to study six other websites use the \"Further Study\" button. Of those only one costs more than a small book - not much to pay for a lifetime's benefit.";
                                        }
                                        else
                                        {
                                            btn3.SetTitle("Further study", UIControlState.Normal);
                                            btn3.SetTitle("Further study", UIControlState.Highlighted);

                                            lblSignature.Text = "";
                                        }
                                        break;
                                    }

                                } //end switch lost last game - suggest replay last game
                        }   //end if check on type / BC / AD / Adv
                        break; //break out of current algorythm (level any type)
                    case 0:  //check on type / BC / AD / Adv           
                        switch (model.currentLevelType)
                        {
                            case 0: //Beginners course         
                                lblQuote.Text = $"Well done for winning a game at level {AppxConstants.training_algorythm_string[model.trainingAlgorythm]}." +
                                                Os.sN + "If you would like a little more practice then watch the info on Beginners Course.";
                                var str = lblQuote.Text.Split(Os.sN);
                                lblQuote.Text = str[0];

                                btn3.SetTitle("Watch training video", UIControlState.Normal);
                                btn3.SetTitle("Watch training video", UIControlState.Highlighted);
                                    {
                                        // Marks the Beginners Course done, on the Model and under
                                        // the BC_done preference as "True", which MonthSelectorVC
                                        // shows as trophy 9.
                                        model.BC_done = true;
                                        lblSignature.Text = "";
                                        model.crossReferenceForAudioVideo = AppxConstants.BC;
                                        model.WriteStringToPreference("BC_done", model.BC_done.ToString());
                                    }
                                break;
                            case 1: //Advanced               
                                {
                                    lblQuote.Text = $"Well done for winning a game at level {AppxConstants.training_algorythm_string[model.trainingAlgorythm]}." +
                                                    Os.sN + "If you would like to see which come within range of the human race with average rating click on Further Study.";
                                    var str1 = lblQuote.Text.Split(Os.sN);
                                    lblQuote.Text = str1[0];

                                    // The button is disabled and fully transparent, so its
                                    // placeholder title never shows.
                                    btn3.Enabled = false;
                                    btn3.Alpha = 0;
                                    btn3.SetTitle("(no button needed)", UIControlState.Normal);
                                    btn3.SetTitle("(no button needed)", UIControlState.Highlighted);
                                        {
                                            // Adv_done is stored the same way and drives trophy 11
                                            // in MonthSelectorVC.
                                            model.Adv_done = true;
                                            lblSignature.Text = "";
                                            model.crossReferenceForAudioVideo = AppxConstants.BC;
                                            model.WriteStringToPreference("Adv_done", model.Adv_done.ToString());
                                        }
                                    break;
                                }

                            case 2: //Advanced
                                {
                                    // AD_done is set and saved before the text, and the
                                    // cross-reference becomes BC_plus instead of BC.
                                    model.AD_done = true;
                                    model.WriteStringToPreference("AD_done", model.AD_done.ToString());

                                    lblQuote.Text = $"Well done for winning a game at level {AppxConstants.training_algorythm_string[model.trainingAlgorythm]}." +
                                                    Os.sN + "If you have not yet done so it is time to take the Beginners Course - click on 'Watch Training Video'.";
                                    var str2 = lblQuote.Text.Split(Os.sN);
                                    lblQuote.Text = str2[0];

                                    lblSignature.Text = "";
                                    btn3.SetTitle("Watch training video", UIControlState.Normal);
                                    btn3.SetTitle("Watch training video", UIControlState.Highlighted);
                                        model.crossReferenceForAudioVideo = AppxConstants.BC_plus;
                                    break;
                                }

                        }//end switch check on type / BC / AD           
                        break;
                }  // end case 1					
        }
    
        /// <summary>
        /// Sets the initial button title and quote by device before DoTraining replaces them on
        /// the first appearance.
        /// </summary>
        private void LoadResources()
        {
            // On debugDevice only btn3 changes and lblQuote is left untouched, while other devices
            // also get a general quote. A level type of 0 picks the two-line title, but
            // in_wcp_lessons replaces it with the one-line title and sets the visibility by replay
            // level.
            switch (model.GetDevice())
            {
                case AppxConstants.debugDevice:
                    if (model.currentLevelType == 0) // level = 1, 2, 3 and 4 (not Beginners, Advanced, Advanced+)
                        btn3.SetTitle("Watch training video\non Beginners Course", UIControlState.Normal);
                    else
                        btn3.SetTitle("Watch training video", UIControlState.Normal);

                    if (model.in_wcp_lessons)
                    {
                        if (_levelSelected == AppxConstants.AD_TRAINING_REPLAY)
                            btn3.Alpha = 0;
                        else
                            btn3.Alpha = 1;

                        btn3.SetTitle("Watch training video", UIControlState.Normal);
                    }
                    break;
                default:
                    lblQuote.Text = $"{Os.lnB}You can learn from how this {AppStore.service} ended. We show you the video on training to account{Os.lnB}for speed of play and the total time involved.";
                    btn3.SetTitle("Watch training video", UIControlState.Normal);
                    break;
            }
        }

        [Outlet]
        UIKit.UIButton btn3 { get; set; }
    
        [Outlet]
        UIKit.UIButton btnPlayAgain { get; set; }

        [Outlet]
        UIKit.UIButton btnShare { get; set; }

        [Outlet]
        UIKit.UILabel lblQuote { get; set; }

        [Outlet]
        UIKit.UILabel lblSignature { get; set; }

        /// <summary>
        /// Removes onButton3Touched from each of the three buttons before dropping its outlet.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btn3 != null)
            {
                btn3.TouchUpInside -= onButton3Touched;
                btn3 = null;
            }

            if (btnPlayAgain != null)
            {
                btnPlayAgain.TouchUpInside -= onButton3Touched;
                btnPlayAgain = null;
            }

            if (btnShare != null)
            {
                btnShare.TouchUpInside -= onButton3Touched;
                btnShare = null;
            }

            if (lblQuote != null)
            {
                lblQuote = null;
            }

            if (lblSignature != null)
            {
                lblSignature = null;
            }
        }

        // Levels 1 to 10: replay the lost game and look at its last move.
        void lastMove()
        {
            // Only the Normal title is set, so the Highlighted title keeps whatever was set
            // earlier.
            lblQuote.Text = $"Replay the game you lost at level {AppxConstants.training_algorythm_string[model.trainingAlgorythm]} and look at your last move.";
            lblSignature.Text = "";
            btn3.SetTitle("Watch training video", UIControlState.Normal);
        }

        // The training plans go on in the month selector.
        Task FullResetAND_GoTo_MonthSelector()
        {
            // Pushes a new instance from the storyboard ID MonthSelectorVC and returns an already
            // completed task.
            NavigationController.PushViewController(Storyboard.InstantiateViewController("MonthSelectorVC"), true);
            return Task.CompletedTask;
        }

        /// <summary>
        /// EventHandler-shaped adapter that casts the sender to NSObject for onClickButton3.
        /// </summary>
        void onButton3Touched(object sender, EventArgs e)
        {
            onClickButton3(sender as NSObject);
        }
    }
}
