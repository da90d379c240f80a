/*
 * Shows twelve level buttons, btn0 to btn11, whose Tag indexes Model.trainingPlanLookup for the
 * title, each with a trophy image that is visible only when the matching completion flag on the
 * Model is true. Tapping a button stores its tag as the Model's currentMonth and follows the
 * controls segue. ViewDidLoad turns trainingPlanMode on, and a foreground observer added in
 * loadResources asks the Model to reload this screen while it is visible. ViewDidDisappear removes
 * that observer once the controller has left the navigation stack.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using System.Drawing;

using static IXTADOR.IxneLio.Shared.HelperMethods;

namespace IXTADOR.IxneLio.iOS
{
    [Register("MonthSelectorVC")]
    public class MonthSelectorVC : UIViewController
    {
        /// <summary>
        /// The shared Model.Instance, set in ViewDidLoad before loadResources reads it.
        /// </summary>
        Model _model;
        public int CurrentLevelInMonths;
        /// <summary>
        /// Loaded once in loadResources before the setButton calls that apply it.
        /// </summary>
        UIImage _buttonImage;
        /// <summary>
        /// Token from AddObserver in loadResources, removed in ViewDidDisappear.
        /// </summary>
        NSObject _foregroundObserver;

        public MonthSelectorVC(IntPtr handle) : base(handle) { }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            _model = Model.Instance;

            loadResources();
            // Set after the buttons are built; LoseVC clears it just before pushing this screen.
            _model.trainingPlanMode = true;
        }

        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);
            // Gone from the navigation stack: the foreground observer goes with it
            if (NavigationController == null)
                NSNotificationCenter.DefaultCenter.RemoveObserver(_foregroundObserver);
        }

        [Action("onClickButton:")]
        private void onClickButton(NSObject sender)
        {
            _model.crossReferenceForAudioVideo = "";
            // The sender must be a UIButton, and its Tag becomes the month; for example, a button
            // with Tag 5 sets currentMonth to 5.
            _model.currentMonth = Int32.Parse(((UIButton)sender).Tag.ToString()); //in the png name "level2" is the same as tag = 2
            _model.groupOrClubCode = "";
            // The back button target is set to navig8ToMonthSel after the month and club code are
            // updated and before segControls.
            CommonEffectsHandler.SetNavigationBackButton(this, Constants.navig8ToMonthSel);
            PerformSegue(Constants.segControls, this);
        }

        private void loadResources()
        {
            _buttonImage = UIImage.FromBundle("levelSelector-9.png");
            setButton(btn0);
            setButton(btn1);
            setButton(btn2);
            setButton(btn3);
            setButton(btn4);
            setButton(btn5);
            setButton(btn6);
            setButton(btn7);
            setButton(btn8);
            setButton(btn9);
            setButton(btn10);
            setButton(btn11);

            //the app exits to a black screen. thi is a workaround
            _foregroundObserver = NSNotificationCenter.DefaultCenter.AddObserver(UIApplication.WillEnterForegroundNotification, (o) => {
                // Any MonthSelectorVC on top counts, and LoadMonthSelector runs on a thread-pool
                // thread rather than the main thread.
                if (NavigationController.VisibleViewController is MonthSelectorVC)
                    System.Threading.Tasks.Task.Run(() => _model.LoadMonthSelector(this));
            });

            // The background colour comes from the Model, and the layoutBg.png view is added after
            // the buttons are configured.
            View.BackgroundColor = _model.GetMonthSelectorBackgroundColour();
            View.AddSubview(UIImageControl("layoutBg.png"));
        }

        private void setButton(UIButton button)
        {
            // Alpha 0 keeps a "none" button in the layout, and UIKit does not hit-test views that
            // transparent, so it cannot be tapped.
            if (_model.trainingPlanLookup[button.Tag] == "none")
            {
                button.Alpha = 0;    //i.e. even if is held in memory it must never be read since we do not know it's title.
            }
            else
            {
                button.SetBackgroundImage(_buttonImage, UIControlState.Normal);
                // Uses scaled font size 15 with the heading weight; the two out strings are
                // discarded.
                button.Font = _model.GetFont(_model.GetScaledFontSize(true, 15), weHeading, out string notused1, out string notused2);

                button.SetTitle(_model.trainingPlanLookup[button.Tag], UIControlState.Normal);
                button.BackgroundColor = _model.GetMonthSelectionButtonColour(false);    //dark olive green
            }

            //for trophies
            switch (button.Tag)
            {
                case 0:
                    imgTrophy0.Hidden = !_model.C0L1_done;
                    break;
                case 1:
                    imgTrophy1.Hidden = !_model.C0L1_L2_done;
                    break;
                case 2:
                    imgTrophy2.Hidden = !_model.C0L2_L3_done;
                    break;
                case 3:
                    imgTrophy3.Hidden = !_model.C0L3_L4_done;
                    break;
                case 4:
                    imgTrophy4.Hidden = !_model.C0L4_L5_done;
                    break;
                case 5:
                    imgTrophy5.Hidden = !_model.C0L1_L6_done;
                    break;
                case 6:
                    imgTrophy6.Hidden = !_model.C0L2_L7_done;
                    break;
                case 7:
                    imgTrophy7.Hidden = !_model.C0L3_L8_done;
                    break;
                case 8:
                    imgTrophy8.Hidden = !_model.C0L4_L9_done;
                    break;
                case 9:
                    imgTrophy9.Hidden = !_model.BC_done;
                    break;
                case 10:
                    imgTrophy10.Hidden = !_model.AD_done;
                    break;
                case 11:
                    imgTrophy11.Hidden = !_model.Adv_done;
                    break;
            }
        }

        [Outlet]
        UIKit.UIButton btn0 { get; set; }


        [Outlet]
        UIKit.UIButton btn1 { get; set; }


        [Outlet]
        UIKit.UIButton btn10 { get; set; }


        [Outlet]
        UIKit.UIButton btn11 { get; set; }

        [Outlet]
        UIKit.UIButton btn2 { get; set; }


        [Outlet]
        UIKit.UIButton btn3 { get; set; }


        [Outlet]
        UIKit.UIButton btn4 { get; set; }


        [Outlet]
        UIKit.UIButton btn5 { get; set; }


        [Outlet]
        UIKit.UIButton btn6 { get; set; }


        [Outlet]
        UIKit.UIButton btn7 { get; set; }


        [Outlet]
        UIKit.UIButton btn8 { get; set; }


        [Outlet]
        UIKit.UIButton btn9 { get; set; }

        [Outlet]
        UIKit.UIImageView imgTrophy0 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy1 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy10 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy11 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy2 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy3 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy4 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy5 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy6 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy7 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy8 { get; set; }


        [Outlet]
        UIKit.UIImageView imgTrophy9 { get; set; }

        /// <summary>
        /// Button handlers are removed before the outlets are cleared, and each trophy image view
        /// is disposed and then nulled.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btn0 != null)
            {
                btn0.TouchUpInside -= onButtonTouched;
                btn0 = null;
            }

            if (btn1 != null)
            {
                btn1.TouchUpInside -= onButtonTouched;
                btn1 = null;
            }

            if (btn10 != null)
            {
                btn10.TouchUpInside -= onButtonTouched;
                btn10 = null;
            }

            if (btn11 != null)
            {
                btn11.TouchUpInside -= onButtonTouched;
                btn11 = null;
            }

            if (btn2 != null)
            {
                btn2.TouchUpInside -= onButtonTouched;
                btn2 = null;
            }

            if (btn3 != null)
            {
                btn3.TouchUpInside -= onButtonTouched;
                btn3 = null;
            }

            if (btn4 != null)
            {
                btn4.TouchUpInside -= onButtonTouched;
                btn4 = null;
            }

            if (btn5 != null)
            {
                btn5.TouchUpInside -= onButtonTouched;
                btn5 = null;
            }

            if (btn6 != null)
            {
                btn6.TouchUpInside -= onButtonTouched;
                btn6 = null;
            }

            if (btn7 != null)
            {
                btn7.TouchUpInside -= onButtonTouched;
                btn7 = null;
            }

            if (btn8 != null)
            {
                btn8.TouchUpInside -= onButtonTouched;
                btn8 = null;
            }

            if (btn9 != null)
            {
                btn9.TouchUpInside -= onButtonTouched;
                btn9 = null;
            }

            if (imgTrophy0 != null)
            {
                imgTrophy0.Dispose();
                imgTrophy0 = null;
            }

            if (imgTrophy1 != null)
            {
                imgTrophy1.Dispose();
                imgTrophy1 = null;
            }

            if (imgTrophy10 != null)
            {
                imgTrophy10.Dispose();
                imgTrophy10 = null;
            }

            if (imgTrophy11 != null)
            {
                imgTrophy11.Dispose();
                imgTrophy11 = null;
            }

            if (imgTrophy2 != null)
            {
                imgTrophy2.Dispose();
                imgTrophy2 = null;
            }

            if (imgTrophy3 != null)
            {
                imgTrophy3.Dispose();
                imgTrophy3 = null;
            }

            if (imgTrophy4 != null)
            {
                imgTrophy4.Dispose();
                imgTrophy4 = null;
            }

            if (imgTrophy5 != null)
            {
                imgTrophy5.Dispose();
                imgTrophy5 = null;
            }

            if (imgTrophy6 != null)
            {
                imgTrophy6.Dispose();
                imgTrophy6 = null;
            }

            if (imgTrophy7 != null)
            {
                imgTrophy7.Dispose();
                imgTrophy7 = null;
            }

            if (imgTrophy8 != null)
            {
                imgTrophy8.Dispose();
                imgTrophy8 = null;
            }

            if (imgTrophy9 != null)
            {
                imgTrophy9.Dispose();
                imgTrophy9 = null;
            }
        }

        /// <summary>
        /// EventHandler-shaped adapter that casts the sender to NSObject for onClickButton, which
        /// then requires a UIButton.
        /// </summary>
        void onButtonTouched(object sender, EventArgs e)
        {
            onClickButton(sender as NSObject);
        }
    }
}
