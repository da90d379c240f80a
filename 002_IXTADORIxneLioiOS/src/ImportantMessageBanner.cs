/*
 * A red banner with a message label and a round × button. Tapping the button hides the banner and
 * removes the server-error entry from the network service's message list. The second constructor
 * shows the offline text and adds the caller's handler to the same button, so both handlers run on
 * a tap. BannerType leaves visibility alone on its first call; after that it hides the banner for
 * every state except Offline.
 */
using System;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class ImportantMessageBanner : UIView
    {
        private readonly bool iPad;

        public ImportantMessageBanner(CGRect rect, string message)
        {
            Frame = rect;
            BackgroundColor = Colors.Background.Red;
            Initialize(message);
        }

        /// <summary>
        /// The connection banner: its button runs buttonEvent; BannerType tells which message it shows.
        /// </summary>
        public ImportantMessageBanner(CGRect rect, EventHandler buttonEvent) : this(rect, LocalizableText.OFFLINE_ERROR)
        {
            if (buttonEvent != null)
                closeButton.TouchUpInside += buttonEvent;
        }

        /// <summary>
        /// Stays null until BannerType runs once; that first call only records the type.
        /// </summary>
        private int? bannerType;

        /// <summary>
        /// The state the banner tells (IxneLioController.WaitingConnection); after the first, Offline shows it and Online hides it.
        /// </summary>
        public void BannerType(int type)
        {
            if (bannerType != null)
                Hidden = type != (int)IxneLioController.WaitingConnection.Offline;
            bannerType = type;
        }

        private UILabel messageLabel { get; set; }
        private UIButton closeButton { get; set; }

        private void Initialize(string message)
        {
            // The label starts at the banner's full size, but SizeToFit shrinks it to its text.
            // LayoutSubviews uses that fitted height to centre it.
            messageLabel = new UILabel(new CGRect(0, 0, Frame.Width, Frame.Height));
            messageLabel.Text = message;
            messageLabel.TextColor = Colors.Font.White;
            messageLabel.Font = UIFont.SystemFontOfSize((iPad) ? 24 : 16);
            messageLabel.SizeToFit();
            messageLabel.TextAlignment = UITextAlignment.Center;

            closeButton = new UIButton(new CGRect(0, 0, 24, 24));
            closeButton.ClipsToBounds = true;
            closeButton.SetTitle("×", UIControlState.Normal);
            closeButton.Font = UIFont.SystemFontOfSize((iPad) ? 32 : 24);
            // When the hide animation completes, the EnormousServerError entry is dropped from the
            // shared message list, so that message is gone along with the banner.
            closeButton.TouchUpInside += (sender, e) =>
            {
                UIView.Animate(
                    duration: 1.0f,
                    delay: 0.0f,
                    options: UIViewAnimationOptions.CurveEaseIn,
                    animation: () =>
                    {
                        Hidden = true;
                    },
                    completion: () =>
                    {
                        NetworkService.service.MessagesList.Remove(NetworkExceptions.EnormousServerError);
                        this.Hidden = true;
                    });
            };

            AddSubview(closeButton);
        }

        public override void LayoutSubviews()
        {
            // The button and the label both centre on the label's fitted height. For example, a
            // banner 65 high with a label 19 high puts both at y = 32.5 - 9.5 = 23.
            closeButton.Frame = new CGRect(x: Frame.Width - 5 - 24,
                                           y: ((Frame.Height / 2) - (messageLabel.Frame.Height / 2)),
                                           width: 24,
                                           height: 24);

            // The label width stops 16 points plus the 24-point button short of the banner width,
            // which leaves the right end for the button.
            messageLabel.Frame = new CGRect(x: 8,
                                            y: ((Frame.Height / 2) - (messageLabel.Frame.Height / 2)),
                                            width: Frame.Width - 16 - closeButton.Frame.Width,
                                            height: messageLabel.Frame.Height);

            closeButton.Layer.CornerRadius = (closeButton.Frame.Height / 2);

            base.LayoutSubviews();

            // The label is added only here, so it appears after the first layout pass. Later
            // passes re-add the same view, which UIKit treats as bringing it to the front.
            AddSubview(messageLabel);
        }

        /// <summary>
        /// Lets callers show the banner again after the close button hid it.
        /// </summary>
        public void IsHidden(bool isHidden)
        {
            this.Hidden = isHidden;
        }
	}
}
