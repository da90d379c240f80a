/*
 * Adds a 40x40 currency tag image to the button's top-left corner, chosen by price: 10,000 to
 * 99,999 gives "PriceTag10K", 100,000 to 999,999 gives "PriceTag100K", and one million and up
 * gives "PriceTag1M".
 */
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class PriceButton : UIButton
    {
        public PriceButton() : base()
        {
            
        }

        public void SetCurrencyIcon(int price)
        {
            string priceTag = "";
            if (price >= 10000 && price < 100000)
            {
                priceTag = "PriceTag10K";
            }
            else if (price >= 100000 && price < 1000000)
            {
                priceTag = "PriceTag100K";
            }
            else if (price >= 1000000)
            {
                priceTag = "PriceTag1M";
            }
            // Each call adds another image view; prices below 10,000 keep an empty image name.
            var priceImageView = new UIImageView();
            priceImageView.Image = UIImage.FromBundle(priceTag);
            AddSubview(priceImageView);
            

            priceImageView.Frame = new CGRect(0,0,40,40);
        }

       
    }
}
