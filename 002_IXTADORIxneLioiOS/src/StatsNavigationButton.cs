/*
 * Bordered button with a large counter label above a small title, meant as one segment of a row of
 * buttons. Initialize sets the title, the colours, which corners are rounded for Left or Right
 * placement, the counter text and the tap handler. UpdateCountingLabel changes the count
 * afterwards. Draw and LayoutSubviews size the fonts and the counter frame from the current
 * height.
 */
using System;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class StatsNavigationButton: UIButton
    {
        private readonly bool iPad;

        /// <summary>
        /// Counter label with 4-point insets on the left and right.
        /// </summary>
        private readonly UILabel countingLabel = new StatisticsButtonCounter(new UIEdgeInsets(0, 4, 0, 4));
        private float subtitleFontSize = 0;
        private float counterFontSize = 0;
        private StatsNavigationButtonLocation location;
        private float leftPadding = 0;
        private float rightPadding = 0;

        public enum StatsNavigationButtonLocation{
            Left,
            Center,
            Right
        }

        public StatsNavigationButton(CGRect rect, StatsNavigationButtonLocation location = StatsNavigationButtonLocation.Left):base(rect)
        {
            // Initial sizes from the constructor's frame; Draw recomputes them with larger
            // factors.
            subtitleFontSize = (float) Math.Floor(Frame.Height * 0.22 *0.6);
            counterFontSize = (float) Math.Floor(Frame.Height * 0.55 *0.6);
            this.location = location;
        }

        public void UpdateCountingLabel(int count)
        {
            countingLabel.Text = count.ToString();
            SetNeedsDisplay();
        }

        public void Initialize(string title, string counterText, EventHandler touchUpInside)
        {
            SetTitle(title ,UIControlState.Normal);
            Font = UIFont.SystemFontOfSize(subtitleFontSize);
            // Pushes the title into the bottom quarter, leaving the top for the counter; a
            // 48-point button gets insets of 36 at the top and 4 at the bottom.
            TitleEdgeInsets = new UIEdgeInsets(3*Frame.Height/4,0,Frame.Height/12,0);
            Layer.BorderColor = UIColor.FromRGB(0xc1,0xc1,0xc1).CGColor;
            Layer.BorderWidth = 0.7f;
            Layer.CornerRadius = iPad ? 1 : 4f;
            BackgroundColor = UIColor.FromRGB(0xf7,0xf7,0xf7);
            SetTitleColor(UIColor.DarkGray, UIControlState.Selected);
            // Left rounds only the right corners, and Right, the default case, only the left
            // corners; Center leaves the layer's mask unchanged.
            switch (location) {
                case StatsNavigationButtonLocation.Left:
                    leftPadding = 0;
                    RoundCorners(rightCornersOnly: true);
                    break;
                case StatsNavigationButtonLocation.Center:
                    leftPadding = (float)0.7/ 2;
                    rightPadding = (float)0.7 / 2;
                    break;
                default:
                    rightPadding = 0;
                    RoundCorners(leftCornersOnly: true);
                    break;   
            }

            countingLabel.Text = counterText;
            countingLabel.TextAlignment = UITextAlignment.Center; 
            countingLabel.Font = UIFont.BoldSystemFontOfSize(counterFontSize);
            countingLabel.TextColor = Colors.IXNELIO_PURPLE;
            countingLabel.BackgroundColor = UIColor.Clear;
            this.AddSubview(countingLabel);
            // Each call adds another handler, so Initialize is meant to run once per button.
            this.TouchUpInside += touchUpInside;
        }
        void RoundCorners(bool leftCornersOnly = false, bool rightCornersOnly = false)
        {
            // With neither flag set, the mask is left as it is; if both are set, leftCornersOnly
            // takes priority.
            Layer.MaskedCorners = leftCornersOnly ? CACornerMask.MinXMinYCorner | CACornerMask.MinXMaxYCorner
                : rightCornersOnly ? CACornerMask.MaxXMinYCorner | CACornerMask.MaxXMaxYCorner
                : Layer.MaskedCorners;
        }

        public override void Draw(CGRect rect)
        {
            // For a 48-point button on iPhone: floor(48 × 0.26 × 0.7) = 8 and floor(48 × 0.65 ×
            // 0.7) = 21.
            subtitleFontSize = (float) Math.Floor(Frame.Height * 0.26 *(iPad ? 0.725 : 0.7));
            counterFontSize = (float) Math.Floor(Frame.Height * 0.65 *(iPad ? 0.725 : 0.7));
            this.Font = UIFont.SystemFontOfSize(subtitleFontSize);
			countingLabel.Font = UIFont.BoldSystemFontOfSize(counterFontSize);
			// The counter fills a third of the height starting 2/7 of the way down; at 48 points
			// that is y ≈ 13.7 with a height of 16.
			countingLabel.Frame = new CGRect(0, 2 * this.Frame.Height /7, this.Frame.Width, this.Frame.Height/3);
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            if (countingLabel != null) {
				// Same frame as in Draw, so the counter is placed on layout even before a redraw
				// happens.
				countingLabel.Frame = new CGRect(0, 2 * this.Frame.Height / 7, this.Frame.Width, this.Frame.Height / 3);
                SetNeedsDisplay();
            }
            SetNeedsDisplay ();
        }
    }
}
