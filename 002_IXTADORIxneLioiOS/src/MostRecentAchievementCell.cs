/*
 * Table cell for the most recently earned badge: a fixed caption, the achievement's title and
 * description, and the badge image under a mask chosen by device. UpdateCell fills in the text and
 * uses the cached image. For an incomplete achievement it also requests the image again and passes
 * the results to UpdateImage. Draw sets the background, fonts and frames from the current row
 * height, and LayoutSubviews triggers Draw.
 */
using System;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
    public class MostRecentAchievementCell: UITableViewCell
    {
        private readonly bool iPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;
        private readonly UILabel mostRecentText;
        private readonly UILabel title;
        private readonly UILabel description;
        private readonly float fontSizeL;
        private readonly float fontSizeS;

        private UIImageView cellImageView;
        private UIImageView maskImageView;

        public MostRecentAchievementCell(NSString cellId):base(UITableViewCellStyle.Subtitle, cellId)
        {
            mostRecentText = new UILabel();
            mostRecentText.Text = "LATEST BADGE";
            mostRecentText.BackgroundColor = UIColor.Clear;
            title = new UILabel();
            description = new UILabel();
            description.Font = UIFont.SystemFontOfSize(fontSizeS);
            ContentView.AddSubview(mostRecentText);
            ContentView.AddSubview(title);        
            ContentView.AddSubview(description);
            cellImageView = new UIImageView { Hidden = true };
            maskImageView = new UIImageView { Hidden = true };
            ContentView.AddSubview(cellImageView);
            ContentView.AddSubview(maskImageView);
			// Draw replaces this with IXNELIO_DARKER_WHITE.
			ContentView.BackgroundColor = UIColor.White;
        }

        public void UpdateCell(Achievement achievement)
        {
            // The caption is set again on every update because cells are reused.
            mostRecentText.Text = "LATEST BADGE";
            title.Text = achievement.Title;
            description.Text = achievement.Description;
            var image = AppDelegate.Cache.RetrieveImage(achievement.ImageUrl);

            // Without a cached image, both image views are left as they were; they start out
            // hidden.
            if (image != null)
            {                
                cellImageView.Image = image;
                maskImageView.Image = UIImage.FromBundle(String.Format("Images/Buttons{0}achievement-{1}-mask@2x", iPad ? "/iPad/" : "/", iPad ? "ipad" : "phone"));
                
                cellImageView.Hidden = false;
                maskImageView.Hidden = false;

                // The extra request is made only for an incomplete achievement. Its callback
                // updates the image only if the achievement reads as completed by the time the
                // callback runs.
                if (!achievement.Completed)
                {
                    var imageUrl = achievement.ImageUrl;

                    AppDelegate.Cache.RetrieveImage(imageUrl, false, retrievedImage =>
                    {
                        //It is unlocked, now show image and start the spin, show then reset to new locked image
                        if (achievement.Completed)
                        {
                            UpdateImage(retrievedImage);

                            AppDelegate.Cache.RetrieveImage(imageUrl, false, (newImage) =>
                            {
                                UpdateImage(newImage);
                            });
                        }
                    });
                }
            }

        }

        /// <summary>
        /// Assigns the image on the main thread; a null image leaves the cell unchanged.
        /// </summary>
        public void UpdateImage(UIImage image, bool isHidden = false)
        {
            InvokeOnMainThread(() =>
            {
				if (image != null) {
					cellImageView.Image = image;
                    maskImageView.Image = UIImage.FromBundle(String.Format("Images/Buttons{0}achievement-{1}-mask@2x", iPad ? "/iPad/" : "/", iPad ? "ipad" : "phone"));
                    cellImageView.Hidden = false;
                    maskImageView.Hidden = false;
				}
            });
        }

        /// <summary>
        /// On iPhone with a 100-point row: caption 20, title 24 and description floor(15) = 15
        /// points.
        /// </summary>
        public override void Draw(CGRect rect)
        {
            ContentView.BackgroundColor = Colors.IXNELIO_DARKER_WHITE;
            mostRecentText.Font = UIFont.SystemFontOfSize((float) Math.Floor(Frame.Height * (iPad ? 0.2 * 0.6 : 0.2)));
            title.Font = UIFont.SystemFontOfSize((float) Math.Floor(Frame.Height * (iPad ? 0.24 * 0.6 : 0.24)));
            description.Font = UIFont.SystemFontOfSize((float)Math.Floor(Frame.Height * (iPad ? 0.2403 * 0.6 : 0.25 * 0.6)));

            // The caption's x is a fixed 75 points (145 on iPad); the title and description start
            // at 25% of the width.
            mostRecentText.Frame = new CGRect((iPad ? 145 : 75), 0.2 * Frame.Height,  0.3 * Frame.Width, 0.3 * Frame.Height);
            title.Frame = new CGRect(Frame.Width * 0.25, Frame.Height * 0.4, 0.7 * Frame.Width, 0.3 * Frame.Height);
            description.Frame = new CGRect(Frame.Width * 0.25, Frame.Height * 0.6, 0.7 * Frame.Width, 0.4 * Frame.Height);
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            SetNeedsDisplay();
        }
    }
}
