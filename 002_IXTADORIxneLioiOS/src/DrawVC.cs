/*
 * Sets up a screen around the model's ShareGameInfo. LoadResources, run once from ViewDidLoad,
 * assigns the model, binds four share handlers built from the share data and may start game
 * playback; ViewDidAppear then fills in the texts and styles the buttons. Play Again tracks
 * events, sends PLAY_GAME and raises the session level. btn3 uploads the score for a logged-in
 * member and reports server error codes, or asks for login otherwise.
 */
using Foundation;
using System;
using System.CodeDom.Compiler;
using UIKit;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business.Offline;
using IXTADOR.IxneLio.NativeCommunication;
using Swash.Messaging.iOS;
using IXTADOR.IxneLio.Shared.Business;
using Google.Analytics;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;

namespace IXTADOR.IxneLio.iOS
{        
	public partial class DrawVC : UIViewController
	{
		/// <summary>
		/// Assigned in LoadResources; every other member relies on it.
		/// </summary>
		Model model;
		ShareGameInfo shareGameInfo;

		bool shouldGameBeSaved;
		/// <summary>
		/// Set to true in LoadResources; decides whether Play Again and btn3 are visible.
		/// </summary>
		bool showReplayButton;

		public DrawVC (IntPtr handle) : base (handle)
		{
		}


		public override void ViewDidLoad()
		{
			base.ViewDidLoad ();

			LoadResources ();
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear (animated);
		
			// Needs a navigation controller.
			this.NavigationController.NavigationBar.Hidden = false;
			lblQuote.Text = model.CurrentLanguage.Phrase ["RuckBlobe"];
		    lblSignature.Text = model.CurrentLanguage.Phrase ["FRuckBlobe"];
		
			

			btnPlayAgain.Hidden = !showReplayButton;
			btn3.Hidden = !showReplayButton;
			// The same faint shadow is applied to all three buttons.
			btnPlayAgain.Layer.ShadowColor = UIColor.Black.CGColor;
			btnPlayAgain.Layer.ShadowOpacity = 0.3f;
			btnPlayAgain.Layer.ShadowRadius = 0.2f;

			btnShare.Layer.ShadowColor = UIColor.Black.CGColor;
			btnShare.Layer.ShadowOpacity = 0.3f;
			btnShare.Layer.ShadowRadius = 0.2f;


			btn3.Layer.ShadowColor = UIColor.Black.CGColor;
			btn3.Layer.ShadowOpacity = 0.3f;
			btn3.Layer.ShadowRadius = 0.2f;

			
		}

		/// <summary>
		/// Tracks a gameplay event, a replay event with the history level and activity code, and a
		/// log event named code + "_replayned". It then sends PLAY_GAME and only afterwards
		/// increments CurrentSession.Level.
		/// </summary>
		[Action ("onClickPlayAgain:")]
		void onClickPlayAgain (NSObject sender)
		{   
        var profile = model.Person.CurrentProfile;

		model.Remote.Track(new GameplayingEvent(0));
					
		model.Remote.Track(new ReplayEvent(profile.HistoryMemoryLevel, model.CurrentActivity.DescriptionCode.ToString()));
		
		var name = model.CurrentActivity.Description;
        var logEvent = new GALogEvent("" + model.CurrentActivity.DescriptionCode + "_replayned", name);
        model.Remote.Track(logEvent);	
			
	    Messenger.Default.Send(new NativeMessage(), NativeMessage.PLAY_GAME);

        model.CurrentSession.Level++;		
		}

		[Action ("onClickShare:")]
		void onClickShare (NSObject sender)
		{
			model.Remote.Track (new MenuEvent (CommunicationKeys.ACTION_SHARELEVEL));

			Messenger.Default.Send(new NativeMessage(), NativeMessage.SHOW_CHOOSE_SHARE);
		}

		/// <summary>
		/// For a logged-in member, uploads the share data's score and shows a popup; otherwise
		/// sends SHOW_LOGIN. Needs shareGameInfo from LoadResources.
		/// </summary>
		[Action ("onClickButton3:")]
		async void onClickButton3 (NSObject sender)
		{
			var user = model.MemberProfile;

			if (user != null) {
				
				
						  var data = this.shareGameInfo.ShareData;
						  var activityDescriptionCode = data.Code;
						  var level = data.GameLevel.ToString ();
						  var description = data.Description;
					
						var direction = "memory";
			    		var name = model.CurrentLanguage.Phrase [description];
          		  	    var trackEvent = new GALogEvent ("" + activityDescriptionCode + "_replayned", name);
          			    model.Remote.Track (trackEvent);
						var created = DateTime.Now.ToLongTimeString();
			
						
						// Every value is sent as a string; created is the local time of day in
						// long format.
						var uploadScoreResult = await model.CustomApi.UploadScore (level, data.GameYear + "", user.ID, data.PercentCorrect + "",
							activityDescriptionCode + "", direction, shareGameInfo.NewHighestDifficultyUnlocked,
							user.DeviceModel, user.OperatingSystemName, user.OperatingSystemVersion, user.AppVersion, user.MobileShare,user.MobileShareType,user.Country,user.Language,
							user.Birthday,user.LastName,user.FirstName, user.Email,user.CustomerId, created);

						////if game score is successfully recorded, send an in-game prompt...
						if (uploadScoreResult != null) {

						    // Default alert text, kept when the server code matches none of the
						    // cases below.
						    var htmlContent = model.CurrentLanguage.Phrase ["uh_oh"];
							 
						     var playSelfResponse = model.CurrentLanguage.Phrase ["stay_home"];
							
					
						
						    // Removing the prefix turns BADTOKEN=DUPLICATE into DUPLICATE, which
						    // selects the too_many_reqs phrase.
						    var badString = uploadScoreResult.message.Replace ("BADTOKEN=", "");	

                      		 // The alert appears only for messages that carry the prefix.
                      		 if (uploadScoreResult.message.Contains("BADTOKEN=") ) {
							 
							       switch(badString)
								   {
								       
									   case "CLIENT_NOT_FOUND": 
									   htmlContent = model.CurrentLanguage.Phrase["idNotFound"];									
                                           break;

										case "REQUEST_EMPTY":
										htmlContent = model.CurrentLanguage.Phrase["agegroup_not_found"];                                       
                                           break;			

										case "NO_IP":
										htmlContent = model.CurrentLanguage.Phrase["profile_not_found"];
										break;
                                        case "BAD":
										htmlContent = model.CurrentLanguage.Phrase["validation_error"];										
										 break;

										case "NO_LANG":
										htmlContent = model.CurrentLanguage.Phrase["no_lang"];
										break;

										case "DUPLICATE":										
										htmlContent = model.CurrentLanguage.Phrase["too_many_reqs"];
										break;

										case "BAD_IP":
										htmlContent = model.CurrentLanguage.Phrase["bad_ip"];
										break;																			
								   
								  }							 
								 
								 	 new UIAlertView(playSelfResponse, htmlContent, null, model.CurrentLanguage.Phrase["playMyself"]).Show();

							  }
							  
										var result = uploadScoreResult.message;
									    var categorychallengesString = model.CurrentLanguage.Phrase["categorychallenges"];
										// When the mapped text equals the categorychallenges
										// phrase, the member profile is fetched again and replaced
										// if one comes back.
										var addCategoryResult = model.TranslationUtils.mapServerMsg(htmlContent, result);						
										if (addCategoryResult == categorychallengesString) 						
										{
											var profileResult = await model.CustomApi.GetProfile(user.MemberId);
											
											if (profileResult != null) {
											model.MemberProfile = profileResult.memberProfile;
											}
									
										}	
				}
						// Shown on every logged-in tap, even when the upload returned nothing.
						model.ShowPopupAlert ("");
				           


				return;
			}

			Messenger.Default.Send(new NativeMessage(), NativeMessage.SHOW_LOGIN);
		}

		void DoTraining()
		{
			
			model.Remote.Track (new CategoryActionEvent ("personalize", "training1"));
			Messenger.Default.Send(new NativeMessage(), NativeMessage.SHOW_INSTRUCTIONS_5);
		}

		/// <summary>
		/// Resets the flags. If handlers were bound before, it unregisters them so the new ones
		/// replace them; each new handler captures the ShareData current at this point. Playback
		/// starts only when OnStartGamePlay returns true.
		/// </summary>
		void LoadResources()
		{
			shouldGameBeSaved = true;
			showReplayButton = true;
			model = Model.Instance;
			var language = model.CurrentLanguage;

			if (shareGameInfo != null) {
				Messenger.Default.Unregister<NativeMessage> (this, NativeMessage.ShareFacebook);
				Messenger.Default.Unregister<NativeMessage> (this, NativeMessage.ShareTwitter);
				Messenger.Default.Unregister<NativeMessage> (this, NativeMessage.ShareGoogle);
				Messenger.Default.Unregister<NativeMessage> (this, NativeMessage.ShareEmail);
			}

			shareGameInfo = model.ShareGameInfo;
			Messenger.Default.Register<NativeMessage> (this, NativeMessage.ShareFacebook, new ShareFacebook (
				model.Remote,
				language.Phrase ["CHALLENGE_FB_BRAG"],
				language.Phrase ["CHALLENGE_FB_CAPTION"],
				shareGameInfo.MembershipMessage, 
				shareGameInfo.YoutubeThumbnail, 
				shareGameInfo.ShareData));
			Messenger.Default.Register<NativeMessage> (this, NativeMessage.ShareTwitter, new ShareTwitter (
				model.Remote,
				model.CurrentLanguage.Phrase ["TWITTER"],
				shareGameInfo.ShareData));
			Messenger.Default.Register<NativeMessage> (this, NativeMessage.ShareGoogle, new ShareGoogle (
				model.Remote,
				shareGameInfo.ShareData));
			Messenger.Default.Register<NativeMessage> (this, NativeMessage.ShareEmail, new ShareEmail (
				model.Remote,
				language.Phrase ["subjectEmailShare"],
				language.Phrase ["emailShare"],
				model.CurrentLanguage.Phrase ["downloadAPP"],
				shareGameInfo.ShareData
			));

			var playController = new PlayControllerAdapter ();
            playController.CurrentGameRallaraYear();
			if (playController.OnStartGamePlay ()) {
				
				model.playbackControlsHelper.game.Play(playController, playController, playController, Model.Instance, true);
			}
		}

		/// <summary>
		/// Queues the TrainingVC push on the main thread without waiting, so it may be called from
		/// any thread.
		/// </summary>
		void ShowInstructions5(object sender, EventArgs e) {
			BeginInvokeOnMainThread(
				() => {
					this.NavigationController.PushViewController(
						new TrainingVC ("instructions5", "TrainingVC", new TrainingVCInstructions5OutHandler(), model.Remote),
						true);
				});
		}

	}
}
