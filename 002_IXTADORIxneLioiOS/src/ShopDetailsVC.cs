/*
 * Shows one shop product on its own page, with the thumbnail in a scroll view and a buy button
 * below it. ViewWillAppear titles the page by the product's category. LoadResources, started from
 * ViewDidLoad, awaits the thumbnail, lays out the image, scroll view and button, replaces the
 * title with the product's own, and sets the button state from whether the product is owned. A
 * button press runs the store purchase; on success it records ownership, calls PurchaseCompleted,
 * and either pops back or marks the button as bought. product and ActionButtonText must be set
 * before the view loads.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using Google.iOS;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    [Register("ShopDetailsVC")]
    public class ShopDetailsVC : UIViewController
    {
        /// <summary>
        /// Read in ViewDidLoad, ViewWillAppear and the button handler, so it must be assigned
        /// before the controller is pushed.
        /// </summary>
        public LocalizedProduct product;
        /// <summary>
        /// Optional. It is called with the bought product's unique id and type after a successful
        /// purchase.
        /// </summary>
        public Action<string, ProductTypes> PurchaseCompleted { set; private get; }
        /// <summary>
        /// Holds a localization key, not display text, and is passed through Helper.loc in
        /// ViewDidLoad.
        /// </summary>
        public string ActionButtonText;
        /// <summary>
        /// True pops the navigation stack after a purchase. False keeps the page open and disables
        /// the button.
        /// </summary>
        public bool purchaseNavigatesBack;
        private UIActivityIndicatorView activityIndicator;
        private UIBarButtonItem spinner;
        private UIImageView imageView;
        private ShopProducts shopProducts;
        private Model model;
        private nfloat screenWidth;
        private nfloat margin;
        private int numberOfColumns;
        private nfloat spacing;
        private nfloat viewWidth;
        private nfloat topMargin;
        private nfloat viewHeight;
        private nfloat fontSize;
        private nfloat totalScrollHeight;
        private UIScrollView scrollView;
        private UIButton actionButton;

        public ShopDetailsVC(IntPtr handle) : base(handle)
        {
            shopProducts = ShopProducts.SharedInstance;
            model = new Model();
            screenWidth = UIScreen.MainScreen.Bounds.Width;
            margin = 20.0f;
            numberOfColumns = 2;
            spacing = 10.0f;
            // This is the width of one of two columns inside 20-point margins with a 10-point gap.
            // On a 320-point screen it is (320 - 40 - 10) / 2 = 135.
            viewWidth = (screenWidth - margin * numberOfColumns - spacing * (numberOfColumns - 1)) / numberOfColumns;
            topMargin = 10.0f;
            viewHeight = 110.0f;
            // A fifth of the 110-point view height, which is 22 points.
            fontSize = viewHeight / 5.0f;
            totalScrollHeight = 0.0f;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();            

            spinner = new UIBarButtonItem();
            activityIndicator = new UIActivityIndicatorView();
            activityIndicator.ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.White;

            spinner.CustomView = activityIndicator;
            // The spinner sits in the navigation bar's right slot and stays hidden until
            // ShowActivityIndicator runs.
            NavigationItem.RightBarButtonItem = spinner;
            spinner.CustomView.Hidden = true;

            scrollView = new UIScrollView();
            scrollView.BackgroundColor = UIColor.FromRGB(129, 88, 16);
            View.AddSubview(scrollView);

            imageView = new UIImageView();
            imageView.ContentMode = UIViewContentMode.ScaleAspectFit;
            scrollView.AddSubview(imageView);

            actionButton = new UIButton();
            actionButton.BackgroundColor = UIColor.FromRGB(131, 87, 6);
            // ActionButtonText is read here, so a key set after the view loads does not change the
            // title.
            actionButton.SetTitle(Helper.loc(ActionButtonText), UIControlState.Normal);
            actionButton.SetImage(UIImage.FromBundle("shop_button.png"), UIControlState.Normal);
            actionButton.TitleLabel.Font = UIFont.FromName("Arial Rounded MT Bold", 16.5f);
            actionButton.TouchUpInside += ActionButtonPressed;
            View.AddSubview(actionButton);

            LoadResources();
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            // The product's unique id is mapped to a category. Any category other than videos,
            // valuables and upgrades gets the merchandise title.
            int category = ShopProductCategories.UniqueIdToId(product.UniqueId);

            switch (category) 
            {
                case ShopProductCategories.Videos: 
                {
                    Title = Helper.loc("SHOP_VIDEOS_TEXT");
                    break;
                }
                case ShopProductCategories.Valuables: 
                {
                    Title = Helper.loc("SHOP_VALUABLES_TEXT");
                    break;
                }
                case ShopProductCategories.Upgrades: 
                {
                    Title = Helper.loc("SHOP_UPGRADES_TEXT");
                    break;
                }
                default:
                {
                    Title = Helper.loc("SHOP_MERCHANDISE_TEXT");
                    break;
                }
            }
        }


        /// <summary>
        /// async void, so callers do not wait for it. It polls every millisecond until product is
        /// set. It then enables the button only when the product is not bought, and dims the title
        /// colour when it is bought.
        /// </summary>
        private async void UpdateActionButton(bool bought)
        {
            while (null == product)
            {
                await Task.Delay(1);
            }

            actionButton.Enabled = !bought;
            actionButton.SetTitleColor(bought ? UIColor.FromRGB(116, 70, 8) : UIColor.White, UIControlState.Normal);
        }

        private async void LoadResources()
        {
            // The load starts before the spinner is shown and is awaited afterwards, so the
            // download is already running while the indicator goes up.
            var task = NaturalSizeImage.LoadImageAsync(product.ThumbnailURL);

            ShowActivityIndicator();
            UIImage image = await task;
            HideActivityIndicator();

            imageView.Image = image; 

            // TargetBounds fits the image size into the view bounds, and the result positions the
            // image view.
            RectangleF rect = ImageRenderController.TargetBounds(image.Size, this.View.Bounds);

            imageView.Frame = new CGRect(rect.X, rect.Y, rect.Width, rect.Height);
            // The button's frame is scaled from its image's pixel size against an 854 reference
            // width. Example: a 320-point screen and a 427-pixel image give 160 points.
            actionButton.Frame = CGRect.FromLTRB(0, 0, screenWidth * actionButton.ImageView.Image.CGImage.Width / 854.0f, screenWidth * actionButton.ImageView.Image.CGImage.Height / 854.0f);
            // Frames are built from their left, top, right and bottom edges. The scroll view
            // starts below the navigation bar. Its bottom is the bar height plus the image height,
            // spacing and button height, minus the status bar height.
            scrollView.Frame = CGRect.FromLTRB(0, NavigationController.View.Frame.Top + NavigationController.NavigationBar.Frame.Height, View.Bounds.Width, NavigationController.NavigationBar.Frame.Height + imageView.Frame.Height + spacing + actionButton.Frame.Height - UIApplication.SharedApplication.StatusBarFrame.Height);
            scrollView.ContentSize = new CGSize(scrollView.Bounds.Width, scrollView.Bounds.Height - 40);
            actionButton.ImageView.ContentMode = UIViewContentMode.ScaleAspectFit;
            actionButton.ContentMode = UIViewContentMode.ScaleAspectFit;
            // Turning off the autoresizing mask lets the constraints below set the button's
            // position and size: centred, 10 points above the bottom, 320 by 40. Once layout runs,
            // this replaces the frame computed above.
            actionButton.TranslatesAutoresizingMaskIntoConstraints = false;
            actionButton.CenterXAnchor.ConstraintEqualTo(View.CenterXAnchor).Active = true;
            actionButton.BottomAnchor.ConstraintEqualTo(View.BottomAnchor, -10).Active = true;
            actionButton.WidthAnchor.ConstraintEqualTo(320).Active = true;
            actionButton.HeightAnchor.ConstraintEqualTo(40).Active = true;
            actionButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            // The 2x transform doubles the drawn size around the button's centre without changing
            // its constraints.
            actionButton.Transform = CGAffineTransform.MakeScale(2, 2);
            // This runs after the image loads, so the category title from ViewWillAppear shows
            // only until then.
            Title = product.Title;

            UpdateActionButton(shopProducts.IsPurchased(product));
        }

        private async void ActionButtonPressed (object sender, EventArgs args)
        {
            BaseProduct baseProduct = BaseProduct.FromLocalizedProduct(product);

            // A false result leaves ownership, the callback and the button untouched.
            if (await new StoreKitAdapter().Retry(baseProduct))
            {
                shopProducts.AddOwnedProduct (baseProduct);

                if (!(PurchaseCompleted is null))
                    PurchaseCompleted(baseProduct.UniqueId, baseProduct.Type);
                
                if (purchaseNavigatesBack)
                {
                    NavigationController.PopViewController(true);
                }
                else
                {
                    UpdateActionButton(true);
                }
            }
        }

        /// <summary>
        /// Besides showing the spinner, this blocks touches on the scroll view and the button while
        /// the thumbnail loads.
        /// </summary>
        private void ShowActivityIndicator()
        {
            spinner.CustomView.Hidden = false;
            activityIndicator.StartAnimating();
            scrollView.UserInteractionEnabled = false;
            actionButton.UserInteractionEnabled = false;
        }

        /// <summary>
        /// Re-enabling interaction does not undo the Enabled = false that UpdateActionButton sets
        /// for a bought product.
        /// </summary>
        private void HideActivityIndicator()
        {
            activityIndicator.StopAnimating();
            spinner.CustomView.Hidden = true;
            scrollView.UserInteractionEnabled = true;
            actionButton.UserInteractionEnabled = true;
        }

        private void ReleaseDesignerOutlets()
        {
                
        }
    }
}
