/*
 * Loads every product from the shared Model and splits the list by coaching or merchandise
 * category, promoted-video status and upgrade status. It then picks the promoted video whose name
 * matches PromotedVideo as the banner product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using Google.Analytics;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.Content;
using UIKit;
using System.ComponentModel;
using IXTADOR.IxneLio.iOS.Annotations;
using IXTADOR.IxneLio.Shared.Business.CustomApi;

namespace IXTADOR.IxneLio.iOS
{
    public static partial class ProductHandler
    {
        /// <summary>
        /// These display names are compared exactly against Product.Name, so a product renamed on
        /// the server no longer matches.
        /// </summary>
        public const string PromotedUpgrade = "Starter Pack";
        public const string PromotedVideo = "Beginner Pack Vol. I";
        public const string PromotedMerchandise = "The Official Rallara Carlsen Chess Set and Board";
       
        public static async Task InitializeProducts()
        {
            Model model = Model.Instance;
           
            List<LocalizedProduct> products = (await model.GetProducts()).ToList();

            List<LocalizedProduct> coachingProducts = products.Where(x => x.Product.Category == ProductCategory.Coaching).ToList();
            List<LocalizedProduct> merchandiseProducts = products.Where(x => x.Product.Category == ProductCategory.Merchandise).ToList();
            // A product qualifies only if it is a video, is promoted and has exactly the
            // PromotedVideo name.
            List<LocalizedProduct> bannerVideoProducts = products.Where(x => x.IsVideoProduct && x.IsPromoted && x.Product.Name == PromotedVideo).ToList();
            List<LocalizedProduct> upgradeProducts = products.Where(x => x.IsUpgradeProduct).ToList();
           

            // merch and video
            var bannerVideoProduct = bannerVideoProducts.FirstOrDefault();
            // The name check repeats the filter above, so PromotedVideoForProduct is set whenever
            // at least one product matched. When none matched, it keeps its earlier value.
            if (bannerVideoProduct?.Product.Name == PromotedVideo)
                PromotedVideoForProduct = bannerVideoProduct;

            // Holds every match after the first; all of them share the PromotedVideo name.
            List<LocalizedProduct> beginnerPacks = bannerVideoProducts.Skip(1).ToList();

        }
    }
}
