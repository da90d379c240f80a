/*
 * Table row with a text label and a right-arrow image that can be switched to a blank state that
 * cannot be selected. Draw positions both views from the cell frame, and LayoutSubviews triggers
 * Draw.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class AchievementNavigationCell:UITableViewCell
    {
        private readonly bool iPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;
        private readonly UIImageView imageView = new UIImageView();
        public AchievementNavigationCell (NSString cellId):base(UITableViewCellStyle.Value1, cellId)
        {
            ContentView.AddSubview(imageView);
        }

        /// <summary>
        /// When hidden is true, the label is hidden, selection highlighting is off and the arrow is
        /// replaced by a clear image, so the row keeps its place but shows nothing.
        /// </summary>
        public void UpdateCell(string text, bool hidden)
        {
            TextLabel.Hidden = hidden;
            TextLabel.Text = text;
            TextLabel.Font = UIFont.SystemFontOfSize((float) Math.Floor(Frame.Height * (iPad ? 0.25 * 0.5 : 0.25)));
            SelectionStyle = hidden ? UITableViewCellSelectionStyle.None : UITableViewCellSelectionStyle.Default;

            imageView.Image = UIImage.FromBundle (hidden ? "Images/clear" : "Images/btn-right-arrow" + (iPad ? "@2x" : ""));
            imageView.ContentMode = hidden ? UIViewContentMode.Left : UIViewContentMode.ScaleAspectFit;
        }

        public override void Draw(CGRect rect)
        {
            // The arrow is a square 45% of the row height, vertically centred and starting at 85%
            // of the width; a 50-point row gives a 22.5-point icon at y 13.75.
            imageView.Frame = new CGRect(
                x: Frame.Width * 0.85, 
                y: (Frame.Height-(Frame.Height * 0.45))/2,
                width: Frame.Height * 0.45, 
                height: Frame.Height * 0.45
            );
			// The label starts one third of the row height from the left, and its width is the
			// cell width minus one row height.
			TextLabel.Frame = new CGRect(Frame.Height / 3, 0, Frame.Width - Frame.Height, Frame.Height);
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            SetNeedsDisplay();
        }
    }
}
