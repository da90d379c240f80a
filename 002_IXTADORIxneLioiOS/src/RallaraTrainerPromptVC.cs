/*
 * Declares the controller for a trainer prompt: a speech bubble, a circular image with its image
 * URL, a trainer image, title and description labels, download and exit buttons, and a "don't ask"
 * label with its button. Touch handlers for each button are grouped in the events region,
 * alongside highlight and dismiss helpers.
 */
using System;
using Masonry;
using UIKit;
using IXTADOR.IxneLio.Shared;
using Foundation;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business;
namespace IXTADOR.IxneLio.iOS
{
    public class RallaraTrainerPromptVC : UIViewController
    {
        /// <summary>
        /// The bubble is made of three parts: a container view, a text label and an image view.
        /// </summary>
        private UIView bubbleView;
        private UILabel bubbleLabel;
        private UIImageView bubbleImageView;

        private UIImageView rallaraCircle;
        private string rallaraImageUrl;

        private UIImageView trainerImage;
        private UILabel title;
        private UILabel description;
        /// <summary>
        /// The download button uses BtnNextTutorial, while exit and "don't ask" are plain
        /// UIButtons.
        /// </summary>
        private BtnNextTutorial downloadBtn;
        private UIButton exitBtn;
        private UILabel dontAskLabel;
        private UIButton dontAsk;

        /// <summary>
        /// Read once, when the instance is constructed, from the current device's idiom.
        /// </summary>
        bool iPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;

        public RallaraTrainerPromptVC(int months = 108)
        {
 
        }

        /// <summary>
        /// This is a private instance property that always reports true.
        /// </summary>
        bool requiresConstraintBasedLayout
        {
            get
            {
                return true;
            }
        }

        public override void ViewDidLoad()
        {
        }



        void updateConstraints()
        {

           
        }

        public override void ViewDidAppear(bool animated)
        {
            
        }

        void OpenTrainerUrl()
        {

        }

        void DismissView()
        {

         }

        void Highlight()
        {

        }

        void unHighlight()
        {
           
        }

        void DontAsk()
        {
        }

        #region events

        /// <summary>
        /// These handlers use the (object, EventArgs) signature, so they can be attached with += to
        /// UIControl events such as TouchUpInside.
        /// </summary>
        void exitButtonClicked(object sender, EventArgs e)
        {
            
        }

        void downloadButtonClicked(object sender, EventArgs e)
        {
           
        }

        void downloadButtonTouchDown(object sender, EventArgs e)
        {

        }

        void downloadButtonTouchCancel(object sender, EventArgs e)
        {

        }

        void dontAskClicked(object sender, EventArgs e)
        {
            
        }

        #endregion
    }
}
