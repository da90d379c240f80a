/*
 * Shows a sequence of tutorial popups over the screen. TutorialOverlay takes TutorialPopUp items
 * from the front of its list one at a time, and each Next tap shows the following one. When the
 * list runs out, the overlay hides, runs onExit and removes itself. Draw dims the screen around
 * focus areas and paints a white box for the current popup, with an optional arrow.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CoreGraphics;
using IXTADOR.IxneLio.Shared;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class BtnNextTutorial : UIButton
    {
        /// <summary>
        /// Gets an orange rounded background image and a bold 16-point "next" title; the given
        /// handler is attached to TouchUpInside.
        /// </summary>
        public BtnNextTutorial(EventHandler touchUpInside) 
        {

            Initialize(touchUpInside);
        }

        private void Initialize(EventHandler touchUpInside)
        {
            var roundEdgeImage = new UIImage("Common/ButtonBackgroundOrange");

            SetTitle(LocalizableText.TUTORIAL_NEXT, UIControlState.Normal);

            BackgroundColor = UIColor.Clear;
            SetTitleColor(Constants.COLOR_TEXT_LIGHTER_BLUE, UIControlState.Normal);
            SetBackgroundImage(roundEdgeImage, UIControlState.Normal);
            TitleLabel.Font = UIFont.FromName("HelveticaNeue-Bold", 16);

            this.Event(UIControlEvent.TouchUpInside, touchUpInside);
        }
    }

    public class ExitTutorial : UIView
    {
        public ExitTutorial(Action onTap):base()
        {
            Initialize(onTap);
        }

        private void Initialize(Action onTap)
        {
            this.BackgroundColor = UIColor.Clear;

            this.AddGestureRecognizer(new UITapGestureRecognizer(() => onTap.Invoke()));
        }



        /// <summary>
        /// Draws an X from corner to corner across the bounds, in 4-point lines with round caps.
        /// </summary>
        public override void Draw(CGRect rect)
        {
            base.Draw(rect);

            using(var ctx = UIGraphics.GetCurrentContext())
            {
                var strokeColor = Constants.COLOR_TEXT_DARK_BLUE;

                ctx.SetLineWidth(4);
                ctx.SetLineCap(CGLineCap.Round);
                ctx.SetStrokeColor(strokeColor.CGColor);
                ctx.BeginPath();
                ctx.MoveTo(0,0);
                ctx.AddLineToPoint(Bounds.Width, Bounds.Height);
                ctx.StrokePath();
                ctx.BeginPath();
                ctx.MoveTo(Bounds.Width, 0);
                ctx.AddLineToPoint(0, Bounds.Height);
                ctx.StrokePath();
            }
        }
    }

    public class TutorialOverlay
        : UIView
    {
        /// <summary>
        /// Popup box width in points; the box is centred horizontally, and the static arrow sizes
        /// are shared by all overlays.
        /// </summary>
        private nfloat width = 300;
        private static nfloat arrowHeight = 40;
        private static nfloat arrowWidth = 60;
        private static nfloat arrowMarginBottom = 25;


        private nfloat overlayWidth;
        private nfloat overlayHeight;
        private nfloat overlayPosX;
        private nfloat overlayPosY;
        private nfloat overlayMarginX;

        private nfloat titleFontSize;
        private nfloat titleMarginTop;
        private nfloat titleHeight;

        private nfloat descriptionFontSize;
        private nfloat descriptionMarginTop;
        private nfloat descriptionHeight;
        private nfloat descriptionMarginX;

        private nfloat buttonMarginTop;
        private nfloat buttonMarginX;
        private nfloat buttonWidth;
        private nfloat buttonHeight;
        private nfloat buttonSeperator;

        private nfloat exitButtonSize;
        private nfloat exitButtonMargin;

        private nfloat imageMarginTop;
        private nfloat imageSize;

        private UILabel title;
        private UILabel description;
        private UIImage iconImage { get; set; }
        private BtnNextTutorial btnNext;
        private BtnNextTutorial btnAccept;
        private ExitTutorial exitView;
        private UIImageView uiImageView;

        /// <summary>
        /// The list passed to the constructor is kept by reference and emptied as popups are shown,
        /// so the caller sees it shrink.
        /// </summary>
        private LinkedList<TutorialPopUp> tutorials;
        private TutorialPopUp currentTutorial;

        private readonly Action onTutorialExit;

        public TutorialOverlay(CGRect frame, LinkedList<TutorialPopUp> tutorials, Action onExit) : base(frame)
        {
            this.tutorials = tutorials;
            this.onTutorialExit = onExit;
            // The first popup makes the labels and buttons (AddSubviews) before its content is set.
            ShowNextPopUp();
        }

        private void AddSubviews()
        {
            // Frames are computed once, from the popup shown first. With an arrow the box is
            // 40+110+150+100+25 = 385 points tall, or 345 without. On an 800-point-high view the
            // box top is at 207.5, the title at 242.5, the description at 323.5, the image at
            // 388.5 and both buttons at 477.5.
            var overlayMarginX = (this.Frame.Width - width) / 2;
            var overlayHeight = (currentTutorial.HideArrow ? 0 : arrowHeight) + 110 + 150 + 100 + 25;

            var titleFontSize = 28;
            var titleMarginTop = 35;
            var titleHeight = titleFontSize + 28;

            var descriptionFontSize = 20;
            var descriptionMarginTop = 25;
            var descriptionMarginX = 20;
            var descriptionHeight = descriptionFontSize * 3; // 3 is the number of lines

            var buttonMarginTop = 60;
            var buttonMarginX = 50;
            var buttonWidth = width - (2 * buttonMarginX);
            var buttonHeight = 55;
            var exitButtonSize = 20;
            var exitButtonMargin = 10;

            var imageMarginTop = 5;
            var imageSize = 110;
            
            // Next advances the queue (as Accept it first runs the popup's OnAccept); the second button
            // ends the whole tutorial; the X only hides the overlay without calling onExit.
            btnNext = new BtnNextTutorial((sender, e) => { if (currentTutorial.TwoButtonDialog) OnTutorialAccept(currentTutorial.OnAccept); ShowNextPopUp(); });
            AddSubview(btnNext);
            title = new UILabel();
            AddSubview(title);
            description = new UILabel();
            AddSubview(description);
            uiImageView = new UIImageView();
            AddSubview(uiImageView);
            btnAccept = new BtnNextTutorial((sender, e) => ExitTutorial());
            AddSubview(btnAccept);
            exitView = new ExitTutorial(HideContent);
            AddSubview(exitView);

            // btnNext and btnAccept get the same frame; UpdateContent sets which of them is
            // visible.
            btnNext.Frame = new CGRect(overlayMarginX + buttonMarginX, (this.Frame.Height / 2) + overlayHeight / 2 - buttonMarginTop - buttonHeight, buttonWidth, buttonHeight);
            title.Frame = new CGRect(overlayMarginX, (this.Frame.Height / 2) - overlayHeight / 2 + titleMarginTop , width, titleHeight);
            description.Frame = new CGRect(overlayMarginX + descriptionMarginX, (this.Frame.Height / 2) - overlayHeight / 2 + descriptionMarginTop + titleHeight + titleMarginTop, width - 2 * descriptionMarginX, descriptionHeight);
            uiImageView.Frame = new CGRect(overlayMarginX + width / 2 - imageSize / 2, (this.Frame.Height / 2) - overlayHeight / 2 + descriptionMarginTop + titleHeight + titleMarginTop + descriptionHeight + imageMarginTop, imageSize, imageSize);
            btnAccept.Frame = new CGRect(overlayMarginX + buttonMarginX, (this.Frame.Height / 2) + overlayHeight / 2 - buttonMarginTop - buttonHeight, buttonWidth, buttonHeight);
            // The X sits 10 points in from the box's top-right corner.
            exitView.Frame = new CGRect(overlayMarginX + width - exitButtonSize - exitButtonMargin, this.Frame.Height / 2 - overlayHeight / 2 + exitButtonMargin, exitButtonSize, exitButtonSize);
        }

        private void ShowNextPopUp()
        {
            // An empty queue ends the tutorial at once. That includes an empty list given to the
            // constructor, in which case no subviews are ever built.
            if(tutorials.Count == 0)
            {
                ExitTutorial();
                return;
            }

            currentTutorial = tutorials.First.Value;
            tutorials.RemoveFirst();
            // btnNext doubles as the marker that subviews exist, so AddSubviews runs only once.
            if (btnNext == null)
                AddSubviews();

            UpdateContent();
        }

        /// <summary>
        /// Hides without calling onTutorialExit or leaving the superview; the remaining popups stay
        /// queued.
        /// </summary>
        private void HideContent()
        {
            currentTutorial = null;
            title.Text = "";
            description.Text = "";
            this.Hidden = true;
        }

        private void UpdateContent()
        {
            if (currentTutorial == null)
                return;

            title.Text = currentTutorial.Title;
            description.Text = currentTutorial.Description;

            // A popup without an image path keeps iconImage from the previous popup, so the
            // earlier image stays on screen.
            if (currentTutorial.ImagePath != null && currentTutorial.ImagePath.HasContent())
                iconImage = UIImage.FromBundle(currentTutorial.ImagePath);
            uiImageView.Image = iconImage;

            // Two-button popups get Accept and Decline titles, replaced by accpetButtonText and
            // cancelButtonText when those have content, and show the second button. One-button
            // popups get the Next title and hide the second button.
            if (currentTutorial.TwoButtonDialog)
            {
                btnNext.SetTitle(LocalizableText.GLOBALPOPUP_ACCEPT, UIControlState.Normal);
                btnAccept.SetTitle(LocalizableText.GLOBALPOPUP_DECLINE, UIControlState.Normal);
            }
            else
            {
                btnNext.SetTitle(LocalizableText.TUTORIAL_NEXT, UIControlState.Normal);
            }

            if(currentTutorial.TwoButtonDialog)
            {
                title.Text = currentTutorial.Title;
                description.Text = currentTutorial.Description;

                if(currentTutorial.accpetButtonText != null && currentTutorial.accpetButtonText.HasContent())
                    btnNext.SetTitle(currentTutorial.accpetButtonText, UIControlState.Normal);

                if (currentTutorial.cancelButtonText != null && currentTutorial.cancelButtonText.HasContent())
                    btnAccept.SetTitle(currentTutorial.cancelButtonText, UIControlState.Normal);

                btnAccept.Hidden = false;
                this.Hidden = false;
                return;
            }

            btnNext.Hidden = false;
            btnAccept.Hidden = true;
            this.Hidden = false;
        }

        public override void Draw(CGRect rect)
        {
            using (var ctx = UIGraphics.GetCurrentContext())
            {
                // Dimming is drawn first so the popup box paints over it.
                DrawBackgroundOverlay(ctx);
                DrawOverlayPopUp(ctx);
            }
        }

        private void DrawOverlayPopUp(CGContext ctx)
        {
            var backgroundColor = UIColor.White.CGColor;
            
            ctx.SetFillColor(backgroundColor);

            var overlayMarginX = (this.Frame.Width - width) / 2;
            // Same height rule as AddSubviews; the box stays centred in the view unless an arrow
            // moves it.
            var overlayHeight = (currentTutorial.HideArrow ? 0 :  arrowHeight) + 110 + 150 + 100 + 25;
            var overlayPosX = overlayMarginX;
            var overlayPosY = (this.Frame.Height / 2) - overlayHeight / 2;
            
            var titleHeight = 40 + 28;

            var descriptionMarginTop = 25;

            var imageMarginTop = 5;
            var imageSize = 110;

            var drawArrow = false;
            nfloat arrowBottomX = 0;

            // An arrow is drawn only when HideArrow is false and both ArrowPosition coordinates
            // are non-zero, so a point with 0 on either axis counts as no arrow.
            if (!currentTutorial.HideArrow && currentTutorial.ArrowPosition.X != 0 && currentTutorial.ArrowPosition.Y != 0)
            {
                arrowBottomX = currentTutorial.ArrowPosition.X;
                var arrowBottomY = currentTutorial.ArrowPosition.Y;
                var halfOverlayWidth = width / 2;
                // Top puts the box, at its usual height, centred on the arrow's x, with a 60x40
                // arrow rectangle and triangle above it. Bottom ends the box 40+25 points above
                // the arrow's y plus Frame.Y, with the arrow below it; for arrow y 700 and Frame.Y
                // 0, a 385-point box starts at 250. Only this drawn box moves; the labels and
                // buttons keep their frames from AddSubviews.
                if (currentTutorial.Alignment == PopUpAlignment.Top)
                {
                    overlayPosX = arrowBottomX - halfOverlayWidth;
                    ctx.AddRect(new CGRect( arrowBottomX - arrowWidth / 2, overlayPosY - arrowHeight,arrowWidth, arrowHeight));
                    ctx.MoveTo(arrowBottomX - arrowWidth/ 2f + 1, overlayPosY - 1);
                    ctx.AddLineToPoint(arrowBottomX, overlayPosY - arrowHeight - 1);
                    ctx.AddLineToPoint(arrowBottomX + arrowWidth / 2f - 1, overlayPosY - 1);
                    drawArrow = true;

                }
                else if (currentTutorial.Alignment == PopUpAlignment.Bottom)
                {
                    overlayPosX = arrowBottomX - halfOverlayWidth;
                    overlayPosY = Frame.Y + arrowBottomY - arrowHeight - arrowMarginBottom - overlayHeight;
                    ctx.AddRect(new CGRect( arrowBottomX - arrowWidth / 2, overlayPosY + overlayHeight, arrowWidth, arrowHeight));
                    ctx.MoveTo(arrowBottomX - arrowWidth / 2f + 1, overlayPosY + overlayHeight + arrowHeight - 1);
                    ctx.AddLineToPoint(arrowBottomX, overlayPosY + overlayHeight + 1);
                    ctx.AddLineToPoint(arrowBottomX + arrowWidth / 2f - 1, overlayPosY + overlayHeight + arrowHeight -1);

                    drawArrow = true;
                }
            }

            ctx.AddRect(new CGRect(overlayPosX, overlayPosY, width, overlayHeight));

            ctx.DrawPath(CGPathDrawingMode.FillStroke);
            
            if(currentTutorial.ImagePath != null && currentTutorial.ImagePath.HasContent())
            {
                ctx.AddRect(new CGRect(overlayMarginX + width / 2 - imageSize / 2, overlayPosY + titleHeight + descriptionMarginTop + 40 * 3 + imageMarginTop, imageSize, imageSize));
            }
            
            ctx.StrokePath();

            if (drawArrow)
            {
                ctx.ClosePath();
                ctx.FillPath();
            }
        }

        private void DrawBackgroundOverlay(CGContext ctx)
        {

            // Nothing is dimmed without a current popup or when UnfocusedFrames is null. Under the
            // even-odd rule, the whole frame is dimmed except a centre area inset 20% on each
            // side. Each listed frame flips its area, so one outside the centre stays clear and
            // one inside it is dimmed.
            if (currentTutorial == null || currentTutorial.UnfocusedFrames == null)
                return;
            var overlayColor = UIColor.Black.ColorWithAlpha(.5f).CGColor;

            using (var overlayClippath = UIBezierPath.FromRoundedRect(Frame, 0))
            {
                overlayClippath.AppendPath(UIBezierPath.FromRoundedRect(Frame.Inset(Frame.Width * .2f, Frame.Height * .2f), 0));
                foreach (var frame in currentTutorial.UnfocusedFrames)
                    overlayClippath.AppendPath(UIBezierPath.FromRoundedRect(frame, 0));

                overlayClippath.UsesEvenOddFillRule = true;

                ctx.SaveState();
                ctx.AddPath(overlayClippath.CGPath);
                ctx.EOClip();

                ctx.AddRect(Frame);
                ctx.SetFillColor(overlayColor);
                ctx.FillPath();
                ctx.RestoreState();
            }
        }

        /// <summary>
        /// onTutorialExit runs after the overlay is hidden and before it leaves its superview.
        /// </summary>
        private void ExitTutorial()
        {
            this.Hidden = true;
            
            this.onTutorialExit?.Invoke();
            
            RemoveFromSuperview();
        }

        private void OnTutorialAccept(Action accept)
        {
            Debug.WriteLine("Tutorial: xdd " +accept != null);
            accept?.Invoke();
        }
    }

    public class TutorialPopUp
    {
        //Parameter Title, Main Text, Image, Image Crop
        private string title;

        public TutorialPopUp()
        {
        }

        public string Title { get { return title; } set { title = value; } }
        public string Description { get; set; }
        public string ImagePath { get; set; }
        public int ImageCropAdjustment { get; set; }
        public bool HideArrow { get; set; }
        public CGPoint ArrowPosition { get; set; }
        /// <summary>
        /// Only Top and Bottom move the box and draw an arrow; any other value leaves the box
        /// centred without one.
        /// </summary>
        public PopUpAlignment Alignment { get; set; }
        /// <summary>
        /// Null means no dimming at all.
        /// </summary>
        public List<CGRect> UnfocusedFrames { get; set; }
        public Action WhenVisible { get; set; }
        public bool TwoButtonDialog { get; set; }
        public Action OnAccept { get; set; }
        public string accpetButtonText { get; set; }
        public string cancelButtonText { get; set; }
    }
}
