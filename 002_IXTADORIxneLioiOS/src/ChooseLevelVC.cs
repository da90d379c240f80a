/*
 * Runs a paged chooser screen. It builds one page value object for each chart year the person may
 * see, lays the pages out in two horizontally paged scroll views, and keeps labels, trophy images
 * and the upgrade button in step with a page index taken from the person's HistoryDifficultyLevel.
 * ViewDidLoad builds the pages before ViewDidAppear runs ShowScrollability, which needs at least
 * two pages and gives a missing profile default levels. A chain of one-shot timers
 * (startAnimation, then timeout, then BackupTimer) scrolls the page view by an offset that depends
 * on parity and bounces btnUpgradeBig. Play saves the chosen level; upgrade starts a purchase and
 * hides the button when it succeeds.
 */
using Foundation;
using System;
using System.Collections.Generic;
using UIKit;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.NativeCommunication;
using Swash.Messaging.iOS;
using IXTADOR.IxneLio.Shared;

namespace IXTADOR.IxneLio.iOS
{
	public partial class ChooseLevelVC : UIViewController
	{
		/// <summary>
		/// Pixel size of the root view, read once in ViewDidLoad; most page offsets and button
		/// positions are computed from these.
		/// </summary>
		int width = 0;
		int height = 0;
		/// <summary>
		/// Upper bound used by SetMonthSelector; set to 16 by FillAgeChooserPages, which runs again
		/// on every setPage.
		/// </summary>
		int maxLevel;
		/// <summary>
		/// Lower bound for SetMonthSelector; at this bound prevLevel stays put instead of dropping
		/// below it.
		/// </summary>
		const int minLevel = 5;
		Model model;
		/// <summary>
		/// Index into _ageChooserPages of the page shown. It is taken from
		/// person.HistoryDifficultyLevel only when that value is a valid index; otherwise it keeps
		/// its last value, which is 0 at start.
		/// </summary>
		int currentPageIndex;
		/// <summary>
		/// Reset to 72 by ViewDidLoad and by each FillAgeChooserPages; passed to QuickChooserVC and
		/// compared in UpdateSelectedMonth.
		/// </summary>
		int currentLevelInMonths;
		/// <summary>
		/// Age of the page last synced by ScrollToLevelNow.
		/// </summary>
		int currentMonth;
		/// <summary>
		/// timer fires timeout after 1.6 s; backupTimer fires BackupTimer 6 s after timeout.
		/// Neither repeats.
		/// </summary>
		NSTimer timer;
		NSTimer backupTimer;
		/// <summary>
		/// True from timeout until ShowScrollability clears it. While it is set, startAnimation
		/// does nothing and the finished callbacks may set their parity flags.
		/// </summary>
		bool animationRunning;
		/// <summary>
		/// Height of lblDescriptionOdd as laid out when the view loads.
		/// </summary>
		float lineheight;

		/// <summary>
		/// Chooses the animation timeout runs: the even one when true. Set from page parity, so
		/// page 3 gives false and StartOddAnimation. Also picks the control moved by the
		/// standard-controls show and hide code.
		/// </summary>
		bool startEven;
		bool startOdd;

		// List of Month and Years to show
		List<RallaraYearVO> _ageChooserPages;

		public ChooseLevelVC (IntPtr handle) : base (handle)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad ();
			model = Model.Instance;
			width = (int)View.Bounds.Width;
			height = (int)View.Bounds.Height;
			// Starting value before any page exists; FillAgeChooserPages sets the same 72 again.
			currentLevelInMonths = 72;

			// Bouncing is off, so the paged content stops at the first and last page.
			scrollView.Bounces = false;
			descriptionScrollView.Bounces = false;

			lineheight = (float)lblDescriptionOdd.Frame.Height;

			// Pages must exist before ViewDidAppear, because ShowScrollability indexes page 1 and
			// setPage indexes the current page.
			FillAgeChooserPages ();

			// Runs LoadResources each time the app comes back to the foreground.
			Foundation.NSNotificationCenter.DefaultCenter.AddObserver(UIApplication.WillEnterForegroundNotification, s => LoadResources(), this);

			// onClickSelectMonth sends this same message; the pushed chooser starts at
			// currentLevelInMonths.
			Messenger.Default.Register<NativeMessage>(this, NativeMessage.SHOW_RALLARA_CHOOSER, a =>
			{
				var chooser = (QuickChooserVC)Storyboard.InstantiateViewController("QuickChooserVC");
				chooser.CurrentLevelInMonths = currentLevelInMonths;
				NavigationController.PushViewController(chooser, true);
			});
		}


		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear (animated);

			// Registered on every appearance; both handlers only move and resize views.
			Messenger.Default.Register<NativeMessage>(this,
				NativeMessage.SHOW_UPGRADE,
				a => showUpgradeButton());
			Messenger.Default.Register<NativeMessage>(this,
				NativeMessage.HIDE_UPGRADE,
				a => hideUpgradeButton());

			// Resolves the page index, fills in a default profile when none exists, and restarts
			// the timer before the page is laid out below.
			ShowScrollability (true);
			#pragma warning disable 618
			// Animations are off so the screen snaps to the page. SetLevelValues must run after
			// setPage: setPage rebuilds the pages and sets btnUpgradeBig from
			// IsDifficultyButtonsHidden, and SetLevelValues then overrides that from
			// IsUpgradeButtonDisplay.
			UIView.PerformWithoutAnimation (() => {
			#pragma warning restore 618
				setPage (currentPageIndex);
				SetLevelValues ();
			});
		}

		/// <summary>
		/// Reached from the 1.6 s timer through the showSwipeIndicator selector, so the Export
		/// string, not the C# name, must match startAnimation. It marks the run as live, plays the
		/// even or odd bounce, and schedules BackupTimer 6 s later.
		/// </summary>
		[Export("showSwipeIndicator")]
		void timeout()
		{
		    animationRunning = true;
			if (startEven)
			{
				StartEvenAnimation ();
			}
			else
			{
				StartOddAnimation ();
			}

			backupTimer = NSTimer.CreateScheduledTimer (6, this, new ObjCRuntime.Selector ("BackupTimer"), null, false);
		}


		/// <summary>
		/// Schedules one timeout call 1.6 s ahead and replaces any pending timer, so at most one is
		/// queued; it also hides btnUpgrade. It returns at once while animationRunning is true.
		/// Only ShowScrollability clears that flag, so a call from BackupTimer schedules nothing
		/// until ShowScrollability has run again.
		/// </summary>
		void startAnimation()
		{
			if (animationRunning) {
				return;
			}

			if (timer != null) {
				timer.Invalidate ();
			}

			timer = NSTimer.CreateScheduledTimer (1.6, this, new ObjCRuntime.Selector ("showSwipeIndicator"), null, false);
			btnUpgrade.Hidden = true;
		}


		/// <summary>
		/// Re-reads the page index from HistoryDifficultyLevel, kept only when 0 ≤ value &lt; page
		/// count. It applies the index inside a UIView animation block, so frame changes made by
		/// setPage and SetLevelValues are animated.
		/// </summary>
		void animateToNext() {
		    var person = model.Person;		   
		    var currentProfile = person.CurrentProfile;		
			
			
			for (var x = 0; x < _ageChooserPages.Count; x++)
			{
			if (x == person.HistoryDifficultyLevel)  currentPageIndex = x;
            }
                UIView.BeginAnimations ("showNextPage");
				setPage (currentPageIndex);
				SetLevelValues ();
				UIView.CommitAnimations ();		
		}


		/// <summary>
		/// Same steps as animateToNext under the name showPrevPage. Neither moves the index by one;
		/// both go to HistoryDifficultyLevel.
		/// </summary>
		void animateToPrev() {
		    var person = model.Person;		    
		    var currentProfile = person.CurrentProfile;					
			for (var x = 0; x < _ageChooserPages.Count; x++)
			{
			if (x == person.HistoryDifficultyLevel)  currentPageIndex = x;
            }				
				UIView.BeginAnimations ("showPrevPage");
				setPage (currentPageIndex);
				SetLevelValues ();
				UIView.CommitAnimations ();		
		}

		/// <summary>
		/// With no current profile, first sets every existing profile's CurrentMemoryLevel to 1. It
		/// then installs a new profile with page 1's memory level, a history level equal to it and
		/// GameYear 72. Finally it resolves the page index, clears animationRunning, syncs via
		/// ScrollToLevelNow, sets startEven from parity and restarts the timer.
		/// </summary>
		void ShowScrollability(bool firstTime = false)
		{
			var person = model.Person;
			
		    var currentProfile = person.CurrentProfile;
			    if (currentProfile == null) {
				// Not logged in, so mimic not logged in behaviour
				currentProfile = new Profile();
				currentProfile.CurrentMemoryLevel = 1;				
				person.CurrentProfile = currentProfile;
				foreach (var profile in person.Profiles) {
					profile.CurrentMemoryLevel = 1;
				}
				// Needs two or more pages, or this index throws.
				currentProfile.CurrentMemoryLevel = _ageChooserPages[1].CurrentMemoryLevel; // This is Age 6 for this APP so can just set theprofile spoecifically to this						

			    currentProfile.HistoryMemoryLevel = currentProfile.CurrentMemoryLevel;				
				currentProfile.GameYear = 72;			
			}				
			// Level 2 with 4 pages gives page 2; level 7 leaves the index unchanged.
			for (var x = 0; x < _ageChooserPages.Count; x++)
			{
			
			if (x == person.HistoryDifficultyLevel)  currentPageIndex = x;
            }	
			// Clearing the flag here is what lets startAnimation below schedule a new timer.
			animationRunning = false;
			ScrollToLevelNow();

			startEven = (currentPageIndex % 2 == 0);

			startAnimation ();
		}


		/// <summary>
		/// Rebuilds all pages and their views, then stores page's Age as the profile's GameYear. It
		/// scrolls the main view to page × frame width without animation (page 2 at 320 points
		/// gives x = 640) and sets btnUpgradeBig. page must be a valid index and CurrentProfile
		/// must be set, or the lookups throw.
		/// </summary>
		void setPage(int page) {		
		   
			var person = model.Person;		   
		    var currentProfile = person.CurrentProfile;
			var yearDetails = model.GameYears;
			
			_ageChooserPages.Clear ();			
			
            // The rebuild reads GameYear before the line below updates it, so its labels use the
            // previous GameYear.
            FillAgeChooserPages();

			currentProfile.GameYear = _ageChooserPages[page].Age;			
			var difficultyButtonsHidden = _ageChooserPages[page].IsDifficultyButtonsHidden;		    


			CGPoint point = new CGPoint (scrollView.Frame.Width * page, 0);
			scrollView.SetContentOffset(point, false);

			btnUpgradeBig.Hidden = difficultyButtonsHidden;
			}

		/// <summary>
		/// Fires 6 s after timeout. It writes the page index back as HistoryDifficultyLevel,
		/// recomputes startEven and asks startAnimation for another cycle.
		/// </summary>
		[Export("BackupTimer")]
		void BackupTimer()
		{
			var person = model.Person;
			
			person.HistoryDifficultyLevel = currentPageIndex;
			startEven = (currentPageIndex % 2 == 0);

			startAnimation ();
		}

		/// <summary>
		/// Scrolls to an x taken from HistoryDifficultyLevel. Level 2 and levels 4 and above give
		/// level × width; level 3 gives half a page less (width 320: 3 × 320 − 160 = 800); lower
		/// levels give 0. btnUpgradeBig then rises to height − 155, settles to height − 145 after
		/// 0.1 s, and finally sits at the bottom-right corner while EvenAnimationFinished is queued
		/// for 1 s later.
		/// </summary>
		[Export("StartEvenAnimation")]
		void StartEvenAnimation() {
		    var person = model.Person;
			
		    var x = 0;
			if (person.HistoryDifficultyLevel == 2)
			  x = person.HistoryDifficultyLevel * width;
		    	
			if (person.HistoryDifficultyLevel == 3)
			  x = person.HistoryDifficultyLevel * width -  width /2;
		    if (person.HistoryDifficultyLevel >= 4)
			  x = person.HistoryDifficultyLevel * width;

			CGPoint point = new CGPoint (x, 0);
			scrollView.SetContentOffset(point, true);

			UIView.Animate(0.3,
				() => {
					var frame = btnUpgradeBig.Frame;
					frame.Location = new CGPoint (0, height - 155);
					btnUpgradeBig.Frame = frame;
				},
				() => {
					UIView.Animate(
						0.3,
						0.1,
						(UIViewAnimationOptions) UIViewAnimationCurve.EaseInOut,
						() => {
							var frame = btnUpgradeBig.Frame;
							frame.Location = new CGPoint (0, height - 145);
							btnUpgradeBig.Frame = frame;
						},
						() => {
							var frame = btnUpgradeBig.Frame;
							PerformSelector (new ObjCRuntime.Selector ("EvenAnimationFinished"), null, 1.0);

							frame.Location = new CGPoint (width - frame.Size.Width, height - frame.Size.Height);
							btnUpgradeBig.Frame = frame;
						});
				});
		}

		/// <summary>
		/// Ignored once animationRunning has been cleared; otherwise sets startOdd.
		/// </summary>
		[Export("EvenAnimationFinished")]
		void EvenAnimationFinished() {
			if (!animationRunning) {
				return;
			}
			startOdd = true;
		}

		/// <summary>
		/// Even levels scroll to level × width and odd levels to half a page less (width 320, level
		/// 1: 320 − 160 = 160). btnUpgradeBig stays at the right edge, rises to height − 155,
		/// settles to height − 145 after 0.2 s, and is then centred at the bottom while
		/// OddAnimationFinished is queued for 1 s later.
		/// </summary>
		[Export("StartOddAnimation")]
		void StartOddAnimation() {
		    var person = model.Person;
		    
		    var x = 0;
			if (person.HistoryDifficultyLevel % 2 == 0)
			   x = person.HistoryDifficultyLevel * width ;
			
			if (person.HistoryDifficultyLevel % 2 != 0)
			    x = person.HistoryDifficultyLevel * width -  width/2;
		    
			CGPoint point = new CGPoint (x, 0);
			scrollView.SetContentOffset(point, true);

			UIView.Animate(0.3,
				() => {
					var frame = btnUpgradeBig.Frame;
					frame.Location = new CGPoint (width - frame.Width, height - 155);
					btnUpgradeBig.Frame = frame;
				},
				() => {
					UIView.Animate(
						0.3,
						0.2,
						(UIViewAnimationOptions) UIViewAnimationCurve.EaseInOut,
						() => {
							var frame = btnUpgradeBig.Frame;
							frame.Location = new CGPoint (width - frame.Width, height - 145);
							btnUpgradeBig.Frame = frame;
						},
						() => {
							PerformSelector (new ObjCRuntime.Selector ("OddAnimationFinished"), null, 1.0);

							var frame = btnUpgradeBig.Frame;
							frame.Location = new CGPoint (width / 2 - frame.Size.Width / 2, height - frame.Size.Height);
							btnUpgradeBig.Frame = frame;
						});
				});
		}

		/// <summary>
		/// While the run is live, sets startEven so the next timeout plays the even animation.
		/// </summary>
		[Export("OddAnimationFinished")]
		void OddAnimationFinished() {
			if (!animationRunning) {
				return;
			}
			startEven = true;
		}


		/// <summary>
		/// Over 0.5 s, moves lblAgeValueEven to the right edge 150 points above the bottom and
		/// lblDescriptionEven to y = 24, and shrinks both scroll views to 80 points tall.
		/// </summary>
		void showUpgradeButton() {
			UIView.Animate(
				0.5,
				() => {
					var frame = lblAgeValueEven.Frame;
					frame.Location = new CGPoint (width - frame.Width, height - 150);
					lblAgeValueEven.Frame = frame;
				});

			UIView.Animate(
				0.5,
				() => {
					var frame = lblDescriptionEven.Frame;
					frame.Location = new CGPoint (width - frame.Width, 24);
					lblDescriptionEven.Frame = frame;
				});

			UIView.Animate(
				0.5,
				() => {
					var frame = descriptionScrollView.Frame;
					frame.Size = new CGSize(frame.Width, 80);
					descriptionScrollView.Frame = frame;
				});

			UIView.Animate(
				0.5,
				() => {
					var frame = scrollView.Frame;
					frame.Size = new CGSize(frame.Width, 80);
					scrollView.Frame = frame;
				});
		}

		/// <summary>
		/// Reverses showUpgradeButton: the label moves below the screen, the description goes to y
		/// = 34 and both views become 68 points tall.
		/// </summary>
		void hideUpgradeButton() {
				UIView.Animate(
					0.5,
					() => {
						var frame = lblAgeValueEven.Frame;
						frame.Location = new CGPoint (width - frame.Width, height + 10);
						lblAgeValueEven.Frame = frame;
					},
					()=>PerformSelector (new ObjCRuntime.Selector ("HideUpgradeAnimationFinished"), null, 0));

				UIView.Animate(
					0.5,
					() => {
						var frame = lblDescriptionEven.Frame;
						frame.Location = new CGPoint (width - frame.Width, 34);
						lblDescriptionEven.Frame = frame;
					});

				UIView.Animate(
					0.5,
					() => {
						var frame = descriptionScrollView.Frame;
						frame.Size = new CGSize(frame.Width, 68);
						descriptionScrollView.Frame = frame;
					});

				UIView.Animate(
					0.5,
					() => {
						var frame = scrollView.Frame;
						frame.Size = new CGSize(frame.Width, 68);
						scrollView.Frame = frame;
					});
		}

		[Export("HideUpgradeAnimationFinished")]
		void HideUpgradeAnimationFinished()
		{
		}

		/// <summary>
		/// Slides btnSelectMonth (when startEven is true) or btnUpgradeBig onto the bottom edge,
		/// and always slides btnUpgrade the same way.
		/// </summary>
		void showStandardControls() {
			if (startEven) {
				UIView.Animate(
					0.5,
					() => {
						var frame = btnSelectMonth.Frame;
						frame.Location = new CGPoint (frame.Location.X, height - frame.Height);
						btnSelectMonth.Frame = frame;
					});
			}
			else {
				UIView.Animate(
					0.5,
					() => {
						var frame = btnUpgradeBig.Frame;
						frame.Location = new CGPoint (frame.Location.X, height - frame.Height);
						btnUpgradeBig.Frame = frame;
					});
			}

			UIView.Animate(
				0.5,
				() => {
					var frame = btnUpgrade.Frame;
					frame.Location = new CGPoint (frame.Location.X, height - frame.Height);
					btnUpgrade.Frame = frame;
				});
		}

		/// <summary>
		/// Slides the control startEven picks to height + 1, just off screen, and then calls the
		/// handler exported as HideStandardControlsAnimationFinished.
		/// </summary>
		void hideStandardControls() {
			if (startEven) {
				UIView.Animate(
					0.5,
					() => {
						var frame = btnSelectMonth.Frame;
						frame.Location = new CGPoint (frame.Location.X, height + 1);
						btnSelectMonth.Frame = frame;
					},
					()=>PerformSelector (new ObjCRuntime.Selector ("HideStandardControlsAnimationFinished"), null, 0));
			}
			else {
				UIView.Animate(
					0.5,
					() => {
						var frame = btnUpgradeBig.Frame;
						frame.Location = new CGPoint (frame.Location.X, height + 1);
						btnUpgradeBig.Frame = frame;
					},
					()=>PerformSelector (new ObjCRuntime.Selector ("HideStandardControlsAnimationFinished"), null, 0));
			}
		}

		/// <summary>
		/// PerformSelector finds this method by its Export string. It starts the animation of the
		/// parity opposite to startEven and places that parity's control (btnUpgradeBig centred, or
		/// btnSelectMonth at the left). It then centres btnUpgrade at the bottom.
		/// </summary>
		[Export("HideStandardControlsAnimationFinished")]
		void HideStandardControlsUpgradeAnimationFinished()
		{
			if (startEven) {
				StartOddAnimation ();
				var frame = btnUpgradeBig.Frame;
				frame.Location = new CGPoint (width / 2 - frame.Size.Width / 2, height - frame.Size.Height);
				btnUpgradeBig.Frame = frame;
			}
			else {
				StartEvenAnimation ();
				var frame = btnSelectMonth.Frame;
				frame.Location = new CGPoint (0, height - frame.Size.Height);
				btnSelectMonth.Frame = frame;
			}

			var frame1 = btnUpgrade.Frame;
			frame1.Location = new CGPoint (width / 2 - frame1.Size.Width / 2, height - frame1.Size.Height);
			btnUpgrade.Frame = frame1;
		}


		/// <summary>
		/// Moves lblMonthsOdd to 150 points above the bottom and its prompt to y = 24, and makes
		/// the description view 130 points tall.
		/// </summary>
		void showMonthSelectorPage() {
			UIView.Animate(
				0.5,
				() => {
					var frame = lblMonthsOdd.Frame;
					frame.Location = new CGPoint (width - frame.Width, height - 150);
					lblMonthsOdd.Frame = frame;
				});

			UIView.Animate(
				0.5,
				() => {
					var frame = lblMonthsPromptOdd.Frame;
					frame.Location = new CGPoint (width - frame.Width, 24);
					lblMonthsPromptOdd.Frame = frame;
				});

			UIView.Animate(
				0.5,
				() => {
					var frame = descriptionScrollView.Frame;
					frame.Size = new CGSize(frame.Width, 130);
					descriptionScrollView.Frame = frame;
				});
		}

		/// <summary>
		/// Moves the label below the screen and the prompt to height − 144, and restores the
		/// description view to 266 points.
		/// </summary>
		void hideMonthSelectorPage() {
			UIView.Animate(
				0.5,
				() => {
					var frame = lblMonthsOdd.Frame;
					frame.Location = new CGPoint (width - frame.Width, height + 10);
					lblMonthsOdd.Frame = frame;
				},
				()=>PerformSelector (new ObjCRuntime.Selector ("HideMonthSelectorPageAnimationFinished"), null, 0));

			UIView.Animate(
				0.5,
				() => {
					var frame = lblMonthsPromptOdd.Frame;
					frame.Location = new CGPoint (width - frame.Width, height - 144);
					lblMonthsPromptOdd.Frame = frame;
				},
				()=>PerformSelector (new ObjCRuntime.Selector ("HideMonthSelectorButtonAnimationFinished"), null, 0));

			UIView.Animate(
				0.5,
				() => {
					var frame = descriptionScrollView.Frame;
					frame.Size = new CGSize(frame.Width, 266.0f);
					descriptionScrollView.Frame = frame;
				});
		}

		[Export("HideMonthSelectorPageAnimationFinished")]
		void HideMonthSelectorPageAnimationFinished()
		{
		}

		void showMonthSelectorButton() {
			btnSelectMonth.Hidden = false;
		}

		void hideMonthSelectorButton() {
			btnSelectMonth.Hidden = true;
		}

		[Export("HideMonthSelectorAnimationFinished")]
		void HideMonthSelectorAnimationFinished()
		{
			btnSelectMonth.Hidden = false;
		}

		/// <summary>
		/// The controller must sit inside a UITabBarController, or this line throws.
		/// </summary>
		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear (animated);
			this.TabBarController.TabBar.Hidden = true;
		}

		/// <summary>
		/// Copies the profile's CurrentMemoryLevel onto the person and saves it before PLAY_GAME is
		/// sent. Needs CurrentProfile, which ShowScrollability supplies when it was missing.
		/// </summary>
		[Action ("onClickPlay:")]
		void onClickPlay (NSObject sender)
		{
			// Save the current memory level ( this is actuall Age)
			var person = model.Person;
			
		    var currentProfile = person.CurrentProfile;	
			var memoryLevelAge = currentProfile.CurrentMemoryLevel;		
			person.CurrentMemoryLevel = memoryLevelAge;
			person.Save();

            Messenger.Default.Send(new NativeMessage(), NativeMessage.PLAY_GAME);
		}

		[Action ("onClickUpgrade:")]
		async void onClickUpgrade (NSObject sender)
		{
			// The purchase callback below marshals its alert and button change to the main thread,
			// where UIKit must be used.
			var model = Model.Instance;
			var language = model.CurrentLanguage;

			Action<string,ProductTypes> purchaseCompleteAction = (pid, ProductTypes) =>
			{
				// An empty id falls back to the first product of either unlock type. One must
				// exist, because Find's result is dereferenced.
				if (string.IsNullOrEmpty(pid))
				{
					var unlockApp = model.LocalizedProducts.Find(p => p.ProductTypeID == ProductTypes.UNLOCK_APP  || p.ProductTypeID == ProductTypes.UNLOCK_APP_PC_BASED);
					
					pid = unlockApp.PID;
				}
				InvokeOnMainThread(
					() => {

						// The success text is the phrase keyed by the product id.
						new UIAlertView(language.Phrase["purchaseSuccessful"], language.Phrase[pid], null, language.Phrase["done"]).Show();
						btnUpgradeBig.Hidden = true; 

					}
				);

			};

			Purchase.PurchaseProduct(purchaseCompleteAction);

		}

		[Action ("onClickSelectMonth:")]
		void onClickSelectMonth (NSObject sender)
		{
			// Handled by the ViewDidLoad registration, which pushes QuickChooserVC.
			Messenger.Default.Send(new NativeMessage(), NativeMessage.SHOW_RALLARA_CHOOSER);
		}

		/// <summary>
		/// Empty; called on each return to the foreground.
		/// </summary>
		void LoadResources ()
		{
		}


		/// <summary>
		/// Rebuilds _ageChooserPages from RallaraYearsChart. It takes every entry when the wizard
		/// is unlocked, otherwise HighestGameYear + 1 capped at the chart size (HighestGameYear 3
		/// with ten entries gives 4 pages; 20 gives 10). Pages hold phrase keys that SetLevelValues
		/// looks up later.
		/// </summary>
		void FillAgeChooserPages ()
		{
			var person = model.Person;
			// Without a profile (not logged in) the pages are those of a new one; ShowScrollability
			// then gives the person its default profile.
			var cp = person.CurrentProfile ?? new Profile();
			var gy = cp.GameYear;
			var currentLocalizedLabel = "";
			var historyLocalizedLabel = "";
			var memoryLocalizedLabel = "";

			List<RallaraYearVO> allRallaraYear = RallaraYearsChart.Instance.GetCollection();			

			if (_ageChooserPages == null)
			{
				_ageChooserPages = new List<RallaraYearVO>();
			}

			int flagPageLen = (cp.IsWizardUnlocked) ? allRallaraYear.Count : person.HighestGameYear + 1 > allRallaraYear.Count ? allRallaraYear.Count : person.HighestGameYear + 1;

			_ageChooserPages.Clear ();

			for (int i = 0; i < flagPageLen; i++)
			{
				var rallaraYearItem = allRallaraYear[i];				
			    			
				// Locked when the wizard is not unlocked and the entry's Age exceeds
				// HighestGameYear.
				bool showLockedContent = !(cp.IsWizardUnlocked) && (rallaraYearItem.Age > person.HighestGameYear);
				
				// Create our current page 
				var currentPage = new RallaraYearVO();
				currentPage.CurrentMemoryLevel = rallaraYearItem.CurrentMemoryLevel;
			    currentPage.Age = rallaraYearItem.Age;
							
				currentLocalizedLabel = gy == rallaraYearItem.Age ? "currentGameYear" : "";
				historyLocalizedLabel = ( rallaraYearItem.Age == person.HistoryDifficultyLevel ) ? "previousGameYear" : "";
				memoryLocalizedLabel = ( rallaraYearItem.Age == person.CurrentMemoryLevel ) ? "currentGameMemoryYear" : "";	
				
				if (showLockedContent)
				{
					
					currentPage.LabelText1 = currentLocalizedLabel;
				    currentPage.LabelText2 = String.Format ("age");				
					currentPage.LabelText3 = "upgradeNow";					
					currentPage.TrophyImageName = "trophy-ready";
				    currentPage.IsDifficultyButtonsHidden = true;              
					currentPage.IsUpgradeButtonDisplay = true;
			    }
				else    // not in app pruchase
				{
				    // Unlocked pages replace the label set above and mark the entry whose
				    // CurrentMemoryLevel equals the person's; levels above HistoryDifficultyLevel
				    // get newHighestDifficulty and trophy-done.
				    currentLocalizedLabel = (rallaraYearItem.CurrentMemoryLevel == person.CurrentMemoryLevel) ? "currentGameMemoryYear" : "";					
					currentPage.LabelText1 = currentLocalizedLabel;
				    currentPage.LabelText2 = String.Format ( "age");				
				    currentPage.IsDifficultyButtonsHidden = false;
					currentPage.LabelText3 = rallaraYearItem.CurrentMemoryLevel > person.HistoryDifficultyLevel ? "newHighestDifficulty" : "";					
				    currentPage.TrophyImageName = rallaraYearItem.CurrentMemoryLevel > person.HistoryDifficultyLevel ? "trophy-done" : "trophy";
				    currentPage.IsUpgradeButtonDisplay = false;
				}

				_ageChooserPages.Add (currentPage);
			 }
			// These resets happen on every rebuild, including each setPage call.
			currentMonth = 72;
			maxLevel = 16;
			currentLevelInMonths = 72;
		    RefreshScrollView();
		}


		/// <summary>
		/// The neighbouring levels step by one but stop at minLevel and maxLevel; the labels read
		/// all when prevLevel ≥ nextLevel. With currentLevelInMonths 72 the neighbours are 71 and
		/// 73, so the labels read available.
		/// </summary>
		void SetMonthSelector ()
		{
			var model = Model.Instance;

			int prevLevel = (currentLevelInMonths == minLevel ? minLevel : currentLevelInMonths - 1);
			int nextLevel = (currentLevelInMonths == maxLevel ? maxLevel : currentLevelInMonths + 1);
		  

			lblMonthsEven.Text = (prevLevel >= nextLevel ? model.CurrentLanguage.Phrase["all"] : model.CurrentLanguage.Phrase ["available"]);
			lblMonthsOdd.Text = (prevLevel >= nextLevel ? model.CurrentLanguage.Phrase["all"] : model.CurrentLanguage.Phrase ["available"]);
		}

		/// <summary>
		/// Removes every subview of both scroll views, has GenericAgeView spawn the pages again,
		/// sizes both contents to one view width per page (4 pages at 320 points: 1280) and
		/// re-syncs to the current page.
		/// </summary>
		void RefreshScrollView()
		{
			var model = Model.Instance;
			var person = model.Person;			
			Array.ForEach(scrollView.Subviews, s=>s.RemoveFromSuperview());
			Array.ForEach(descriptionScrollView.Subviews, s=>s.RemoveFromSuperview());

			var pageLoader = new GenericAgeView ();
			pageLoader.SpawnPages (scrollView, descriptionScrollView, _ageChooserPages);

			scrollView.ContentSize = new CGSize (width * _ageChooserPages.Count, scrollView.Frame.Height);
			descriptionScrollView.ContentSize = new CGSize (width * _ageChooserPages.Count, descriptionScrollView.Frame.Height);
			
		   ScrollToLevelNow();
		}

		/// <summary>
		/// Fills the shared labels, trophies and button from the current page; an index outside the
		/// list changes nothing. The month labels are hidden here, and only UpdateSelectedMonth,
		/// reached through the checks below, shows them again.
		/// </summary>
		void SetLevelValues ()
		{
			var model = Model.Instance;
			var language = model.CurrentLanguage;
			
			var profile = model.Person.CurrentProfile;
			

			if (_ageChooserPages.Count <= currentPageIndex || currentPageIndex < 0) {
				
				return;

			}
			int itemIndex = currentPageIndex;
			var ageChooserPageVO = _ageChooserPages [itemIndex];

			lblAgePrompt.Text = language.Phrase[ageChooserPageVO.LabelText1];
			lblMonthsPromptOdd.Text = language.Phrase [ageChooserPageVO.LabelText2];
			lblMonthsPromptEven.Text = language.Phrase [ageChooserPageVO.LabelText2];

			lblUpgradeText.Text = language.Phrase[ageChooserPageVO.LabelText3];

			lblDescriptionOdd.Text = language.Phrase[ageChooserPageVO.LabelText3];
			lblDescriptionEven.Text = language.Phrase[ageChooserPageVO.LabelText3];
			lblDescriptionOdd.SizeToFit ();
			lblDescriptionEven.SizeToFit ();

			trophyOdd.Image = UIImage.FromBundle (ageChooserPageVO.TrophyImageName);
			trophyEven.Image = UIImage.FromBundle (ageChooserPageVO.TrophyImageName);

			// Overrides the value setPage gave btnUpgradeBig.
			btnUpgradeBig.Hidden = !ageChooserPageVO.IsUpgradeButtonDisplay;

			lblMonthsOdd.Hidden = true;
			lblMonthsEven.Hidden = true;				    
		
			if (ageChooserPageVO.CurrentMemoryLevel != profile.HistoryMemoryLevel && profile.HistoryMemoryLevel != profile.CurrentMemoryLevel) {

					lblMonthsPromptOdd.Text = language.Phrase ["current"];
					lblMonthsPromptEven.Text = language.Phrase ["current"];
				UpdateSelectedMonth ();
			}

			// Checked after the block above, so its currentHighest text wins when both apply.
			if (ageChooserPageVO.LabelText1 == "currentGameYear" && ageChooserPageVO.CurrentMemoryLevel == profile.HistoryMemoryLevel) {
						lblMonthsPromptOdd.Text = language.Phrase ["currentHighest"];
					lblMonthsPromptEven.Text = language.Phrase ["currentHighest"];
					UpdateSelectedMonth ();
				}

		}

		/// <summary>
		/// For a valid index, records the page's Age as currentMonth and in both month labels, then
		/// updates the prompts. It moves the description view to width × index; setPage positions
		/// the main view.
		/// </summary>
		void ScrollToLevelNow () {
			var model = Model.Instance;
		    var person = model.Person;

			int itemIndex = currentPageIndex;
			if (_ageChooserPages.Count <= currentPageIndex || currentPageIndex < 0) {
				return;
			}
				
					var ageChooserPageVO = _ageChooserPages [itemIndex];
			
			currentMonth = ageChooserPageVO.Age;
			lblMonthsOdd.Text = ""+ageChooserPageVO.Age;
			lblMonthsEven.Text = "" + ageChooserPageVO.Age;
			UpdateSelectedMonth ();
			descriptionScrollView.SetContentOffset (new CGPoint (width * currentPageIndex, 0), false);						
		}

		/// <summary>
		/// Shows the month labels, then hides them again when currentLevelInMonths equals
		/// currentMonth or the profile's CurrentMemoryLevel; a page of Age 72 makes currentMonth 72
		/// and hides them. The page lookup has no range check, so SetLevelValues and
		/// ScrollToLevelNow check the index first.
		/// </summary>
		void UpdateSelectedMonth() {
			var model = Model.Instance;
			var language = model.CurrentLanguage;

			var person = model.Person;
			var currentProfile = person.CurrentProfile ?? new Profile();

			lblMonthsOdd.Hidden = false;
			lblMonthsEven.Hidden = false;
			

           	// if were selecting the time
			if (currentLevelInMonths < currentProfile.CurrentMemoryLevel) {

			   lblMonthsPromptOdd.Text = language.Phrase ["current"];
					lblMonthsPromptEven.Text = language.Phrase ["current"];
			}
		

			// If we go back to month column
			if (currentLevelInMonths == currentMonth || currentLevelInMonths == currentProfile.CurrentMemoryLevel) {

				var localizedLabel = "";
				var memoryLevel = 0;
				
				int itemIndex = currentPageIndex;
			
					var ageChooserPageVO = _ageChooserPages [itemIndex];
					localizedLabel = ageChooserPageVO.LabelText1;
					memoryLevel = ageChooserPageVO.CurrentMemoryLevel;
				
                // Compares with the person's HistoryMemoryLevel, not the profile's.
                if (memoryLevel == person.HistoryMemoryLevel) {
					
					lblMonthsPromptOdd.Text = language.Phrase ["current"];
					lblMonthsPromptEven.Text = language.Phrase ["current"];
				}

				lblMonthsOdd.Hidden = true;
				lblMonthsEven.Hidden = true;
			}
	   }
	}
}
