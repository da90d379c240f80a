/*
 * Half-transparent container holding one user-search text field. Callers attach a search handler
 * with Search, focus the field with FirstResponder and fill it in with SetSearchText.
 * LayoutSubviews places the field in the lower part of the box.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class SearchBox : UIView
    {
        private readonly UserConnectionSearchField searchField = new UserConnectionSearchField();
        private readonly bool iPad;
        private readonly UIViewController controller;
        public SearchBox (CGRect rect, UIViewController controller):base(rect)
        {
            this.controller = controller;
            Initialize();
        }

        void Initialize()
        {
            ContentMode = UIViewContentMode.ScaleAspectFill;
            // An opacity of 0.5 on the layer applies to the box and to the field inside it.
            Layer.Opacity = 0.5f;
            this.AddSubview(searchField);
            searchField.KeyboardType = UIKeyboardType.ASCIICapable;
            searchField.Background = UIImage.FromBundle("Images/screen-bg-2@2x")?.CreateResizableImage(new UIEdgeInsets(0,0,0,0));
            searchField.Placeholder = "Find Users";
            searchField.ReturnKeyType = UIReturnKeyType.Search;
            searchField.BorderStyle = UITextBorderStyle.Line;
            searchField.BackgroundColor = UIColor.FromRGB(0xE6,0xE6,0xE6);
            searchField.TextColor = Colors.IXNELIO_PURPLE;
            searchField.Layer.BorderColor = UIColor.FromRGB(151, 151, 151).CGColor;
            searchField.Layer.BorderWidth = 1f;
            // The font uses the frame given to the constructor; a 60-point box gives floor(18) =
            // 18.
            searchField.Font = UIFont.SystemFontOfSize((float) Math.Floor(Frame.Height * 0.3));
        }

        public void FirstResponder()
        {
            searchField.BecomeFirstResponder();
        }

        public void Search(EventHandler eventHandler)
        {
            // Handlers accumulate, one more per call.
            searchField.SearchButtonPressed += eventHandler;
        }

        public void SetSearchText(string text)
        {
            searchField.Text = text;
        }

        public override void LayoutSubviews()
        {
            // The field starts halfway down and is three fifths of the box height tall; a 60-point
            // box puts it at y 30 with a height of 36.
            searchField.Frame = new CGRect(Frame.Width / 20, Frame.Height / 2, Frame.Width * 0.9, Frame.Height * 3 / 5);
        }
    }
}
