/*
 * Builds the shop screen: a horizontal strip of tab buttons, one content view per tab, each with a
 * two-column grid of ProductView cells, and a label showing the mana balance. ViewDidLoad shows
 * the spinner and loads the products. When they arrive, ReleaseDesignerOutlets builds the tab
 * strip and footers, CreateUI fills the grids, and the spinner is hidden. TabSelected switches
 * which content view is visible, rebuilds a grid whose scroll view holds too few subviews, and
 * retitles the screen. Tapping a product pushes ShopDetailsVC. While the screen is visible,
 * notifications keep the balance current and report failed purchases.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using Google.iOS;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    [Register("ShopVC")]
    public class ShopVC : UIViewController
    {
        private Model model;
        /// <summary>
        /// A token returned by AddObserver. It is set in ViewDidAppear and removed in
        /// ViewDidDisappear, so at most one registration is live while the screen is shown.
        /// </summary>
        private NSObject observer;
        private UIActivityIndicatorView activityIndicator;
        private ActivitySpinner spinner;
        private ShopProducts shopProducts;
        private NSObject purchaseFailedObserver;
        private UILabel manaBalanceLabel;
        private UILabel manaTitleLabel;
        private UILabel manaTextLabel;
        /// <summary>
        /// Localization keys for the four tabs. Their order fixes the index TabSelected uses: 0
        /// upgrades, 1 valuables, 2 videos, 3 merchandise.
        /// </summary>
        private List<string> tabNames;
        private List<UIButton> tabButtons;
        /// <summary>
        /// The left edge of each tab button in the strip, in the same order as tabButtons.
        /// TabSelected scrolls to these offsets.
        /// </summary>
        private List<nfloat> tabButtonLocations;
        private nfloat promoBannerWidth;
        private nfloat promoBannerHeight;
        private int numberOfColumns;
        private nfloat fontSize;
        private nfloat fontSizeTitle;
        private nfloat viewWidth;
        private nfloat viewHeight;
        private nfloat spacing;
        private nfloat screenWidth;
        private nfloat topMargin;
        private nfloat margin;
        private nfloat tabFontSize;
        private int tabMargin;
        private int tabSpacing;
        private nfloat manaBalanceFontSize;
        const float tabNameWidthSpacing = 4.0f;
        /// <summary>
        /// Index of the highlighted tab. It starts at 0, matching the dimmed first button built in
        /// ReleaseDesignerOutlets.
        /// </summary>
        private int currentTab;

        [Outlet]
        UIScrollView merchandiseScrollView { get; set; }
        [Outlet]
        UIView merchandiseView { get; set; }
        [Outlet]
        UIScrollView tabScrollView { get; set; }
        [Outlet]
        UIView upgradesFooterView { get; set; }
        [Outlet]
        UIScrollView upgradesScrollView { get; set; }
        [Outlet]
        UIView upgradesView { get; set; }
        [Outlet]
        UIView valuablesFooterView { get; set; }
        [Outlet]
        UIScrollView valuablesScrollView { get; set; }
        [Outlet]
        UIView valuablesView { get; set; }
        [Outlet]
        UIScrollView videosScrollView { get; set; }
        [Outlet]
        UIView videosView { get; set; }

        public ShopVC(IntPtr handle) : base(handle)
        {
            model = new Model();
            shopProducts = ShopProducts.SharedInstance;
            // Gives 22-point body text and a 44-point title; the title size is used for the footer
            // labels.
            fontSize = 110f / 5f;
            fontSizeTitle = 2.0f * fontSize;
            screenWidth = UIScreen.MainScreen.Bounds.Width;
            topMargin = 35;
            numberOfColumns = 2;
            spacing = 20;
            // Two columns with one 20-point gap and no outer margin. On a 320-point screen each
            // cell is (320 - 20) / 2 = 150 points wide.
            viewWidth = (screenWidth - spacing * (numberOfColumns - 1)) / numberOfColumns;
            viewHeight = 110;
            margin = 10.0f;
            tabFontSize = 17.0f;
            tabNames = new List<string>() { "MPPLAY_UPGRADES", "MPPLAY_VALUABLES", "MPPLAY_FREEBIES", "MPPLAY_MERCHANDISE" };
            tabButtons = new List<UIButton>();
            tabButtonLocations = new List<nfloat>();
            tabMargin = 20;
            tabSpacing = 30;
            manaBalanceFontSize = 23.0f;
            // RatioGenerator gives the banner size in points, and multiplying by the screen scale
            // converts it to pixels. A scale of 2 doubles both sides.
            promoBannerWidth = RatioGenerator.SharedInstance.PromoBannerWidth * UIScreen.MainScreen.Scale;
            promoBannerHeight = RatioGenerator.SharedInstance.PromoBannerHeight * UIScreen.MainScreen.Scale;
            currentTab = 0;
        }

        public async override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // LoadResources is not awaited. It returns after scheduling the product load, so the
            // view first appears with only the spinner and the balance label.
            LoadResources();
        }

        private void PurchaseFailed(NSNotification notification)
        {
            // The alert's message is the value stored under the "error" key of the notification's
            // user info.
            var dict = notification.UserInfo;
            new UIAlertView(    Helper.loc("IOS_UPGRADE_FAILED_GENERIC"),
                                dict[(NSString)"error"].ToString(),
                                    null,
                                        Helper.loc("ACTION_ACKNOWLEDGE"),
                                            new string[0] { })
                .Show();

        }

        public override void ViewDidAppear(bool animated)
        {
            // Registered on every appearance and removed on every disappearance, so balance
            // changes and failed purchases are handled only while the shop is on screen.
            observer = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"ManaChanged", ManaChanged);
            purchaseFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppPurchaseManager.InAppPurchaseManagerPurchaseFailedNotification, PurchaseFailed);

            Google.iOS.SessionManager.SharedInstance.LogSetScreen("Shop", "com.mwplaym.iphone");
            // The view hit carries the current mana balance in its path.
            Google.iOS.SessionManager.SharedInstance.LogViewHit("IOS/Shop/Mana Balance: " + shopProducts.ManaBalance);
        }

        public override void ViewDidDisappear(bool animated)
        {
            NSNotificationCenter.DefaultCenter.RemoveObserver(observer);
            NSNotificationCenter.DefaultCenter.RemoveObserver(purchaseFailedObserver);
        }

        public void ManaChanged(NSNotification notification)
        {
            UpdateManaBalance();
        }

        private void ShowActivityIndicator()
        {
            spinner.CustomView.Hidden = false;
            activityIndicator.StartAnimating();
            // Blocks touches on the whole screen, tab strip included, while the spinner runs.
            this.View.UserInteractionEnabled = false;
        }

        private void HideActivityIndicator()
        {
            activityIndicator.StopAnimating();
            spinner.CustomView.Hidden = true;
            this.View.UserInteractionEnabled = true;
        }

        /// <summary>
        /// manaBalanceLabel is created here, before anything calls UpdateManaBalance, which needs
        /// it.
        /// </summary>
        private void LoadResources ()
        {
            spinner = new ActivitySpinner();
            activityIndicator = spinner.ActivityIndicator;
            NavigationItem.RightBarButtonItem = spinner;
            spinner.CustomView.Hidden = true;

            manaBalanceLabel = new UILabel(new CGRect(margin, 0, screenWidth - 2 * margin, 30));
            View.AddSubview(manaBalanceLabel);

            ShowActivityIndicator();

            // The product load is awaited on the main thread. Only then are the tab strip, the
            // grids and the spinner handled, in that order. CreateUI reads the product lists, so
            // it must come after the await.
            InvokeOnMainThread(async () => 
            {
                await ShopProducts.SharedInstance.LoadProductsAsync();
                ReleaseDesignerOutlets();
                CreateUI();
                HideActivityIndicator();
            });
        }

        private void CreateUI()
        {
            // Only this product's Image is used. It goes into the first subview of
            // videosScrollView, which is cast to UIImageView and sized to the banner's pixel size.
            ShopProduct videosShopProduct = new ShopProduct(shopProducts, Helper.loc("SHOP_VIDEOS_TEXT"), "http://www.chessshop.example/wp-content/uploads/2016/02/banner-2-1-scaled.jpg", null);
            videosScrollView.Subviews[0].Frame = CGRect.FromLTRB(0, 0, promoBannerWidth, promoBannerHeight);
            ((UIImageView)videosScrollView.Subviews[0]).Image = videosShopProduct.Image;

            // RefreshAllProducts below removes these ProductViews and builds the grids again, so
            // each grid ends up with a single set.
            AddBannerProduct(videosScrollView, shopProducts.VideoProducts, 1);
            AddBannerProduct(valuablesScrollView, shopProducts.ValuablesProducts, 2);
            AddBannerProduct(upgradesScrollView, shopProducts.UpgradeProducts, 3);
            AddBannerProduct(merchandiseScrollView, shopProducts.MerchandiseProducts, 4);

            Title = Helper.loc("MENU_SHOP");

            RefreshAllProducts();

            UpdateManaBalance();
        }

        private void SetupFooterView(UIView footerView, nfloat x)
        {
            // Centres a footer of width x on the screen; with a 320-point screen and an x of 200,
            // the frame spans 60 to 260. The height comes from RatioGenerator.
            footerView.Frame = CGRect.FromLTRB((screenWidth - x) / 2.0f, 0, (screenWidth + x) / 2.0f, RatioGenerator.SharedInstance.FooterViewHeight);

            int index = 0;
            // Every subview must be a UILabel, or the cast throws. The first label gets the
            // current tab's name, placed at the footer centre. index only increases in that
            // branch, so every later label gets the product count for the current tab.
            foreach (var subview in footerView.Subviews)
            {
                UILabel label = (UILabel)subview;
                label.Font = UIFont.FromName("Avenir-Medium", fontSizeTitle);

                if (index == 0)
                {
                    label.Text = Helper.loc(tabNames[currentTab]);
                    label.Center = new CGPoint(footerView.Bounds.Width / 2.0f, RatioGenerator.SharedInstance.FooterViewY);
                    index++;
                }
                else
                {
                    label.Text = Helper.loc("SHOP_PRODUCTS_AVAILABLE_TEXT") + ": " + shopProducts.getTab(currentTab).Count;
                    label.Center = new CGPoint(RatioGenerator.SharedInstance.ContinueShippingX, RatioGenerator.SharedInstance.ContinueShippingY);
                }

                label.Layer.CornerRadius = 10;
                label.BackgroundColor = UIColor.FromRGB(0.12f, 0.72f, 0.67f);
                label.SizeToFit();
                // SizeToFit shrinks the label to its text, then margin is added on each side. A
                // 100 by 20 fit with a margin of 10 becomes 120 by 40.
                label.Bounds = new CGRect(0, 0, label.Bounds.Width + 2.0f * margin, label.Bounds.Height + 2.0f * margin);
                footerView.AddSubview(label);
            }
        }

        /// <summary>
        /// Lays out products two per row. Tabs 1 and 2 leave out the last product in the list, tab
        /// 3 uses all of them, and any other tab, merchandise included, returns without adding
        /// views. An empty list gives a count of -1 or 0, so no rows are made.
        /// </summary>
        private void AddBannerProduct(UIScrollView scrollView, List<LocalizedProduct> products, int tab)
        {
            var i = 0;
            int count;
            nfloat totalScrollHeight = 0.0f;

            if (tab == 1)
            {
                count = products.Count - 1;
            }
            else if (tab == 2)
            {
                count = products.Count - 1;
            }
            else if (tab == 3)
            {
                count = products.Count - 0;
            }
            else
            {
                return;
            }

            // Each pass takes one product, plus a second when one remains below count. Five
            // products with a count of 5 give the rows (0,1), (2,3) and (4).
            while (i < count)
            {
                var firstProduct = products[i];
                i++;
                LocalizedProduct secondProduct = null;
                if (i < count)
                {
                    secondProduct = products[i];
                    i++;
                }

                var view = new ProductView(firstProduct, BuyProduct, "SHOP_GET_TEXT");
                scrollView.AddSubview(view);
                view.BackgroundColor = UIColor.Clear;

                view.Layer.BorderWidth = 1.0f;
                view.Layer.BorderColor = UIColor.White.CGColor;

                // i counts the products taken so far, so only the left cell of the first row keeps
                // its white border, and later left cells get a clear one. Right cells always keep
                // white.
                if (i > 2)
                {
                    view.Layer.BorderColor = UIColor.Clear.CGColor;
                }

                // totalScrollHeight counts rows, not points. Row r sits at topMargin + (viewHeight
                // + spacing) * r, which is 35 + 130 * r here, and the left cell runs from margin
                // to margin + viewWidth.
                view.Frame = CGRect.FromLTRB(margin, topMargin + (viewHeight + spacing) * totalScrollHeight, viewWidth + margin, viewHeight + topMargin + (viewHeight + spacing) * totalScrollHeight);

                if (secondProduct != null) 
                {
                    view = new ProductView(secondProduct, BuyProduct, "SHOP_GET_TEXT");
                    scrollView.AddSubview(view);
                    view.Layer.BorderWidth = 1.0f;
                    view.Layer.BorderColor = UIColor.White.CGColor;
                    view.BackgroundColor = UIColor.Clear;
                    // The right cell starts at (screenWidth + spacing) / 2, which is 170 on a
                    // 320-point screen. It has the same width and row position as the left cell.
                    view.Frame = CGRect.FromLTRB((screenWidth + spacing) / numberOfColumns, topMargin + (viewHeight + spacing) * totalScrollHeight, viewWidth + (screenWidth + spacing) / numberOfColumns, viewHeight + topMargin + (viewHeight + spacing) * totalScrollHeight);
                }
                totalScrollHeight += 1.0f;
            }

            // Content height is the number of rows times (topMargin + viewHeight + spacing), 165
            // per row with these values, plus 230 extra for the valuables tab. Three rows give
            // 495, or 725 for valuables.
            scrollView.ContentSize = new CGSize(screenWidth, totalScrollHeight * (topMargin + (viewHeight + spacing)) + ((tab == 2) ? 230 : 0));
        }

        private void RefreshValuables()
        {
            // The subviews are copied into a list before removal, so the loop does not walk a
            // collection it is changing. Only the product views go; footer views and banners
            // inside these scroll views stay.
            foreach (var view in new List<UIView>(valuablesScrollView.Subviews))
            {
                if (view is ProductView)
                    view.RemoveFromSuperview();
            }

            UpdateManaBalance();

            AddBannerProduct(valuablesScrollView, shopProducts.ValuablesProducts, 2);
        }

        /// <summary>
        /// Uses the same removal as RefreshValuables, then rebuilds the upgrades grid.
        /// </summary>
        private void RefreshUpgrades()
        {
            foreach (var view in new List<UIView>(upgradesScrollView.Subviews))
            {
                if (view is ProductView)
                    view.RemoveFromSuperview();
            }

            UpdateManaBalance();

            AddBannerProduct(upgradesScrollView, shopProducts.UpgradeProducts, 3);
        }

        /// <summary>
        /// Uses the same removal as RefreshValuables, then rebuilds the videos grid.
        /// </summary>
        private void RefreshVideos()
        {
            foreach (var view in new List<UIView>(videosScrollView.Subviews))
            {
                if (view is ProductView)
                    view.RemoveFromSuperview();
            }

            UpdateManaBalance();

            AddBannerProduct(videosScrollView, shopProducts.VideoProducts, 1);
        }

        /// <summary>
        /// No views are removed here, and AddBannerProduct adds none for tab 4, so only the balance
        /// changes.
        /// </summary>
        private void RefreshMerchandise()
        {
            UpdateManaBalance();

            AddBannerProduct(merchandiseScrollView, shopProducts.MerchandiseProducts, 4);
        }

        private void RefreshAllProducts()
        {
            // Each refresh also updates the balance label, so the label is set four times.
            RefreshValuables();
            RefreshUpgrades();
            RefreshVideos();
            RefreshMerchandise();
        }

        private void BuyProduct(LocalizedProduct product)
        {
            // The fields are set before the push because ShopDetailsVC reads them when its view
            // loads. PurchaseCompleted is left unset, so a purchase there only disables its
            // button.
            var shopDetailsVC = Storyboard.InstantiateViewController("ShopDetailsVC") as ShopDetailsVC;
            shopDetailsVC.product = product;
            shopDetailsVC.ActionButtonText = "SHOP_BUY_TEXT";
            shopDetailsVC.purchaseNavigatesBack = false;

            NavigationController.PushViewController(shopDetailsVC, true);
        }

        private void UpdateManaBalance()
        {
            // Concatenating with an empty string turns the balance into text, and the font is set
            // again on every call.
            manaBalanceLabel.Text = shopProducts.ManaBalance + "";
            manaBalanceLabel.Font = UIFont.FromName("Avenir-Book", manaBalanceFontSize);
        }

        private void TabSelected(object sender)
        {
            // The sender's position in tabButtons is the tab index. A sender that is not one of
            // the buttons gives -1.
            var index = Array.IndexOf(tabButtons.ToArray(), sender);

            // Restores full white on the previous tab and dims the new one to 40% alpha, which
            // marks the selected tab.
            tabButtons[currentTab].SetTitleColor(UIColor.White, UIControlState.Normal);
            tabButtons[index].SetTitleColor(UIColor.White.ColorWithAlpha(0.4f), UIControlState.Normal);

            currentTab = index;

            // The last of these four offset calls wins. The strip ends up scrolled, without
            // animation, so the chosen button's left edge sits at the strip's left edge.
            tabScrollView.SetContentOffset(new CGPoint(0.0f, 0.0f), true);
            tabScrollView.SetContentOffset(CGPoint.Empty, false);
            tabScrollView.SetContentOffset(new CGPoint(tabButtonLocations[index], 0.0f), true);
            tabScrollView.SetContentOffset(new CGPoint(tabButtonLocations[index], 0.0f), false);

            switch (index)
            {
                case 0:
                    // The footer is 300 times the RatioGenerator footer width wide, and is brought
                    // in front of the grid after its labels are set.
                    SetupFooterView(upgradesFooterView, 300 * RatioGenerator.SharedInstance.FooterViewWidth);
                    upgradesScrollView.BringSubviewToFront(upgradesFooterView);
                    // A grid is rebuilt only when its scroll view has fewer subviews than this
                    // count, so a tab that is already filled keeps its views. Merchandise
                    // refreshes on every selection.
                    if (upgradesScrollView.Subviews.Length < 4)
                        RefreshUpgrades();
                    break;
                case 1:
                    SetupFooterView(valuablesFooterView, 300 * RatioGenerator.SharedInstance.FooterViewWidth);
                    valuablesScrollView.BringSubviewToFront(valuablesFooterView);
                    if (valuablesScrollView.Subviews.Length < 7)
                        RefreshValuables();
                    break;
                case 2:
                    if (videosScrollView.Subviews.Length < 3)
                        RefreshVideos();
                    break;
                default:
                    RefreshMerchandise();
                    break;   
            }

            // Only the content view whose index matches the selected tab stays visible.
            merchandiseView.Hidden = index != 3;
            upgradesView.Hidden = index != 0;
            valuablesView.Hidden = index != 1;
            videosView.Hidden = index != 2;

            switch(index)
            {
                case 0:
                    Title = Helper.loc("SHOP_UPGRADES_TEXT");
                    break;
                case 1:
                    Title = Helper.loc("SHOP_VALUABLES_TEXT");
                    break;
                case 2:
                    Title = Helper.loc("SHOP_VIDEOS_TEXT");
                    break;
                default:
                    Title = Helper.loc("SHOP_MERCHANDISE_TEXT");
                    break;
            }

        }

        private void ReleaseDesignerOutlets()
        {
            // Builds one custom button per tab name and hooks each to TabSelected. The first
            // button is dimmed to match currentTab 0.
            foreach (string tabName in tabNames)
            {
                UIButton button = new UIButton(UIButtonType.Custom);
                button.SetTitle(Helper.loc(tabName), UIControlState.Normal);
                CGSize stringSize = StringX.SizeOfString(button.TitleLabel.Text, UIFont.FromName("AmericanTypewriter", tabFontSize));
                // The padding is tabNameWidthSpacing times margin, 4 * 10 = 40 points, added to
                // both the text width and the text height.
                button.Bounds = new CGRect(0, 0, stringSize.Width + tabNameWidthSpacing * margin, stringSize.Height + tabNameWidthSpacing * margin);
                button.Center = new CGPoint(UIScreen.MainScreen.Bounds.Width / 3.0f, stringSize.Height);
                button.Font = UIFont.FromName("AmericanTypewriter", tabFontSize);
                button.TouchUpInside += (o, e) => { TabSelected(o); };
                tabButtons.Add(button);
                if (tabNames.IndexOf(tabName) == 0)
                    button.SetTitleColor(UIColor.White.ColorWithAlpha(0.4f), UIControlState.Normal);
                else
                    button.SetTitleColor(UIColor.White, UIControlState.Normal);
            }

            // totalWidth is an int, so each button width is truncated when it is added.
            int totalWidth = 0, index = 0;

            foreach (UIButton button in tabButtons)
            {
                // The first button starts at tabMargin, and each later one at the running width
                // plus tabSpacing. Widths of 100 and 120 give left edges of 20 and 130 and a total
                // of 250, which the content size below turns into 300.
                if (index == 0)
                {
                    tabButtonLocations.Add(tabMargin);
                }
                else
                {
                    tabButtonLocations.Add(totalWidth + tabSpacing);
                    totalWidth = totalWidth + tabSpacing;
                }

                // Only the x centre moves; y keeps the text-height centre set when the button was
                // made.
                button.Center = new CGPoint(tabButtonLocations[index] + button.Frame.Width / 2.0f, button.Center.Y);
                totalWidth = (int)(totalWidth + button.Frame.Width); 
                index += 1;
                tabScrollView.AddSubviews(button);
            }

            tabScrollView.UserInteractionEnabled = true;
            tabScrollView.ContentSize = new CGSize(totalWidth + tabMargin + tabSpacing, tabScrollView.Bounds.Height);

            // Both footers get the same centred frame that SetupFooterView computes, before any
            // tab has been selected.
            upgradesFooterView.Frame = CGRect.FromLTRB((screenWidth - 300 * RatioGenerator.SharedInstance.FooterViewWidth) / 2.0f, 0.0f, (screenWidth + 300 * RatioGenerator.SharedInstance.FooterViewWidth) / 2.0f, RatioGenerator.SharedInstance.FooterViewHeight);
            valuablesFooterView.Frame = CGRect.FromLTRB((screenWidth - 300 * RatioGenerator.SharedInstance.FooterViewWidth) / 2.0f, 0.0f, (screenWidth + 300 * RatioGenerator.SharedInstance.FooterViewWidth) / 2.0f, RatioGenerator.SharedInstance.FooterViewHeight);
        }
    }
}
