/*
 * Declares a level-picking view controller that holds a ChooseLevelTableModel and an iPad flag,
 * with handlers for the dismiss and difficulty buttons and a scroll content update method.
 */
using System;

using Foundation;
using UIKit;
using CoreGraphics;
using Masonry;
using Google.Analytics;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.CustomApi;

namespace IXTADOR.IxneLio.iOS
{
    public class ChooseLevelTableVC : UIViewController
    {
        private ChooseLevelTableModel _levelModel;
        /// <summary>
        /// Read once per instance, when it is constructed, from the current device's interface
        /// idiom.
        /// </summary>
        readonly bool iPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;

        public ChooseLevelTableVC()
        {
 
        }


        public override void ViewDidLoad()
        {
        }

        public void updateScrollViewContent()
        {
            
        }

        void dismissButtonClicked(object s, EventArgs e)
        {
            
        }

        void chooseDifficultyButtonClicked(object sender, EventArgs e)
        {
           
        }
 }
}
