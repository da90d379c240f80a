/*
 * Shows one achievement as a table row: title, description, an optional badge image with a mask
 * overlay chosen by device, a progress bar and a right-arrow icon. UpdateCell sets the texts and
 * decides which subviews are visible from the completion state and the progress text, and it looks
 * up the badge in the app image cache. UpdateImage lets a caller supply the image later, and the
 * isCompleted flag carries the completion state from UpdateCell to UpdateImage. Draw recomputes
 * every font and frame from the cell's current frame, so sizes follow the row height.
 * LayoutSubviews requests a redraw each time layout runs.
 */
using IXTADOR.IxneLio.Shared;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business;
using System;
using UIKit;
using Foundation;
using System.Linq;
using ObjCRuntime;

namespace IXTADOR.IxneLio.iOS
{
    public class AchievementCell: UITableViewCell
    {
        private readonly bool iPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;
        private readonly UILabel title;
        private readonly UILabel description;
        private readonly UILabel countDescription;
        private readonly UIImageView cellImageView;
        private readonly UIImageView maskImageView;
        private readonly UIImageView disclosureIconImageView;
        private readonly CustomProgressView progressView;
        /// <summary>
        /// Set by UpdateCell and read by UpdateImage, so UpdateImage picks the unlocked mask
        /// correctly only after UpdateCell has run for the same achievement.
        /// </summary>
        private bool isCompleted;

        private float fontSizeXXS;
        private float fontSizeS;
        private float fontSizeL;

        public AchievementCell(NSString cellId):base(UITableViewCellStyle.Subtitle, cellId) 
        {
            title = new UILabel();
            description = new UILabel()
            {
                TextColor = UIColor.Black,
            };
            //Default initialization
            fontSizeS = (float)Math.Floor(Frame.Height * (iPad ? 0.2 * 0.5f: 0.2f));
            description.Font = UIFont.SystemFontOfSize(fontSizeS);
            description.TextColor = UIColor.Gray;
            countDescription = new UILabel();
            countDescription.Font = UIFont.SystemFontOfSize(fontSizeS);
            countDescription.TextColor = Colors.IXNELIO_TEAL;
            countDescription.TextAlignment = UITextAlignment.Right;
            ContentView.AddSubview(title);
            ContentView.AddSubview(description);
            ContentView.AddSubview(countDescription);
            cellImageView = new UIImageView()
            {
                Hidden = true
            };
            ContentView.AddSubview(cellImageView);
            maskImageView = new UIImageView()
            {
                Hidden = true
            };
            ContentView.AddSubview(maskImageView);
            // While this icon is visible, Draw subtracts its width from the label widths.
            disclosureIconImageView = new UIImageView()
            {
                Image = UIImage.FromBundle("Images/btn-right-arrow"+ (iPad ? "@2x" : "")),
                ContentMode = UIViewContentMode.ScaleAspectFill,
            };
            ContentView.AddSubview(disclosureIconImageView);
            progressView = new CustomProgressView();
            ContentView.AddSubview(progressView);
        }

        public void UpdateCell(Achievement achievement)
        {
            title.Text = achievement.Title;
            description.Text = achievement.Description;

            // Three display states: a completed achievement shows the arrow and the progress bar;
            // blank or whitespace-only progress text hides the arrow, the progress bar and the
            // count; otherwise the progress bar shows without the arrow. ProgressDescription must
            // not be null, because the second branch calls Trim on it.
            if (achievement.Completed)
            {
                isCompleted = true;//A special flag for completed cells
                disclosureIconImageView.Hidden = false;
                progressView.Hidden = false;
                progressView.ProgressMessage = achievement.ProgressDescription; 

            }else if(achievement.ProgressDescription.Trim().Count() == 0 )
            {
                isCompleted = false;//A special flag for In-Progress cells
                disclosureIconImageView.Hidden = true;
                progressView.Hidden = true;
                countDescription.Hidden = true;

            }else
            {
                isCompleted = false;//A special flag for In-Progress cells
                disclosureIconImageView.Hidden = true;
                progressView.Hidden = false;
                progressView.ProgressMessage = achievement.ProgressDescription; 
                countDescription.Hidden = true;
            }
            // Synchronous cache lookup. When it returns null, both image views are hidden so a
            // reused cell does not keep the previous achievement's badge.
            var image = AppDelegate.Cache.RetrieveImage(achievement.ImageUrl);

            if (image != null)
            {//Image found in cache

                cellImageView.Image = image;
                // For a completed achievement on iPhone, the format gives
                // Images/Buttons/achievement-phone-mask@2x-unlocked; on iPad the folder becomes
                // /iPad/ and the device part becomes ipad.
                maskImageView.Image = UIImage.FromBundle(String.Format("Images/Buttons{0}achievement-{1}-mask@2x{2}", iPad ? "/iPad/" : "/", iPad ? "ipad" : "phone", achievement.Completed ? "-unlocked": ""));
                cellImageView.Hidden = false;
                maskImageView.Hidden = false;

            }
            else
                cellImageView.Hidden = maskImageView.Hidden = true;
        }

        /// <summary>
        /// Applies an image obtained after UpdateCell. A null image returns early and leaves the
        /// cell as it was.
        /// </summary>
        public void UpdateImage(UIImage image)
        {
            if (image == null)
                return;

            cellImageView.Image = image;
            maskImageView.Image = UIImage.FromBundle(String.Format("Images/Buttons{0}achievement-{1}-mask@2x{2}", iPad ? "/iPad/" : "/", iPad ? "ipad" : "phone", isCompleted ? "-unlocked": ""));
            cellImageView.Hidden = false;
            maskImageView.Hidden = false;
        }

        public void RefreshImage()
        {
        }

        /// <summary>
        /// Fonts and frames are computed here rather than in the constructor because the row height
        /// is known only once the table has sized the cell.
        /// </summary>
        public override void Draw(CGRect rect)
        {
            ContentView.BackgroundColor = UIColor.White;
            SelectionStyle = UITableViewCellSelectionStyle.Default;

            // On iPhone with an 80-point row the three sizes are floor(12) = 12, floor(16) = 16
            // and floor(22.4) = 22 points.
            fontSizeXXS = (float)Math.Floor(Frame.Height * (iPad ? 0.15 * 0.5 : 0.15));
            fontSizeS = (float)Math.Floor(Frame.Height * (iPad ? 0.2 * 0.5 : 0.2));
            fontSizeL = (float)Math.Floor(Frame.Height * (iPad ? 0.28 * 0.5 : 0.28));

            title.Font = UIFont.SystemFontOfSize(fontSizeL);
            description.Font = UIFont.SystemFontOfSize(fontSizeS);
            countDescription.Font = UIFont.SystemFontOfSize(fontSizeXXS);

            // The text column starts at 30% of the width. While the arrow is visible, its current
            // width is taken off so the text ends before it.
            title.Frame = new CGRect(Frame.Width * 0.3, Frame.Height * 0.2, 0.7 * Frame.Width - (disclosureIconImageView.Hidden ? 0 : disclosureIconImageView.Frame.Width) , 0.25 * Frame.Height);
            description.Frame = new CGRect(Frame.Width * 0.3, Frame.Height * 0.5, Frame.Width * 0.7 - (disclosureIconImageView.Hidden ? 0 : disclosureIconImageView.Frame.Width), 0.25 * Frame.Height);
            countDescription.Frame = new CGRect(Frame.Width * 0.25, Frame.Height * 0.33, Frame.Width * 0.5 - (disclosureIconImageView.Hidden ? 0 : disclosureIconImageView.Frame.Width), 0.25 * Frame.Height);

            // The badge is a square inset 3 points on every side, sized from the row height.
            cellImageView.Frame = new CGRect(3, 3, Frame.Height - 6, Frame.Height - 6);
            // The mask starts 1 point in (2 on iPad) and is sized from the row height, so it sits
            // slightly outside the badge.
            maskImageView.Frame = new CGRect(1 * (iPad ? 2 : 1), 1 * (iPad ? 2: 1), Frame.Height - 1 - (iPad ? 2: 1) , Frame.Height - 1 - (iPad ? 2: 1));

            //Working points to center icon
            disclosureIconImageView.Frame = new CGRect(Frame.Width - (Frame.Height * 0.45) - (Frame.Height * 0.1), (Frame.Height - (Frame.Height * 0.45)) / 2, Frame.Height * 0.45, Frame.Height * 0.45);
            //Working points for progress view
            progressView.Frame = new CGRect(0, 0, (Frame.Width - (Frame.Width * 0.25)) - (Frame.Width * 0.1), Frame.Height * 0.75);
            // Called after the new frame is set on every Draw. The offsets then place the bar at
            // 27.5% of the width and 56% of the height.
            progressView.Initialize();
            progressView.HorizontalOffset = Frame.Width * 0.275f;
            progressView.VerticalOffset =  Frame.Height * 0.56f;
        }

        /// <summary>
        /// Requesting a redraw here makes Draw repeat its size calculations whenever the cell is
        /// laid out again.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            SetNeedsDisplay();
        }

        /// <summary>
        /// Empty override: the base selection behaviour does not run, so the cell's look does not
        /// change on selection.
        /// </summary>
        public override void SetSelected(bool selected, bool animated)
        {    
        }

        /// <summary>
        /// Empty override for the same reason as SetSelected: the base highlight behaviour does not
        /// run.
        /// </summary>
        public override void SetHighlighted(bool highlighted, bool animated)
        {
        }
    }
}
