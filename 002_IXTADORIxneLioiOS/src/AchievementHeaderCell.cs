/*
 * Header row holding one centred label, which is found again by tag 1. UpdateCell sets the label
 * text and a bundled pattern image as the background, and Draw sizes the label and its font.
 */
using System;
using CoreGraphics;
using UIKit;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
    public class AchievementHeaderCell:UITableViewCell
    {
        private readonly bool iPad;
        public AchievementHeaderCell (NSString cellId):base(UITableViewCellStyle.Value1, cellId)
        {
            ContentView.AddSubview(new UILabel { Tag = 1, TextAlignment = UITextAlignment.Center });
        }

        public void UpdateCell(string text)
        {
            UILabel headerTextLabel = (UILabel)ViewWithTag(1);
            headerTextLabel.Text = text;
            ContentView.BackgroundColor = UIColor.FromPatternImage(UIImage.FromBundle(iPad ? "Images/includes/cell-header-pattern@2x" : "Images/includes/cell-header-pattern"));

        }

        public override void Draw(CGRect rect)
        {
            UILabel headerTextLabel = (UILabel)ViewWithTag(1);
            headerTextLabel.Frame = new CGRect(Frame.Width * 0.25, 0, Frame.Width * 0.5, Frame.Height);
            // The font follows the main window width, not the cell; with the phone divisor, a
            // 320-point window gives floor(320 / 16) = 20.
            headerTextLabel.Font = UIFont.SystemFontOfSize((float) Math.Floor((AppDelegate.MainWindow.Frame.Width / (iPad ? 24 : 16))));

        }
    }
}
