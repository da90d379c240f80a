/*
 * Runs App Store purchases and restores through the shared Model, hands delivery to
 * ContentProvider, and keeps per-product purchased flags through Model's credential calls.
 * BuyProduct skips products already delivered; otherwise it buys, finishes the purchase on the
 * server with the bundle receipt, and then provides content. RestorePurchases walks server-held
 * purchases and then store-restored ones, providing content for each known product.
 * SetPurchasedStatus and GetPurchaseStatus write and read a "true" or "false" string keyed by
 * product id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Google.Analytics;
using IXTADOR.IxneLio.iOS.Annotations;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.Content;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using UIKit;
using StoreKit;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
    public static class InAppPurchaseService
    {
        /// <summary>
        /// The result is Success, Failed, or the status carried by a FinishPurchaseFailedException
        /// or ProvideContentFailedException. No exception escapes, because the outer catch handles
        /// everything.
        /// </summary>
        public async static Task<PurchaseProductRequestStatus> BuyProduct(LocalizedProduct localizedProduct, PurchaseProductRequestContext purchaseContext = default(PurchaseProductRequestContext))
        {
            string transactionIdentifier = null;
            // Set only on a Success purchase. Every failure path calls CompleteTransaction only
            // when this is true, so Failed and AlreadyConsumed results never complete a
            // transaction.
            bool hasTransactionOnRecord = false;
            Model model = Model.Instance;
            string productId = localizedProduct.Product.PurchaseIdiOS;
            try
            {


                var didProvideContent = false;

                // If ContentProvider reports an earlier delivery for this product, no new purchase
                // is started.
                didProvideContent = await ContentProvider.DidDeliverPurchase(productId);

                if (didProvideContent)
                {
                    /* We successfully delivered a purchase in the past for this product, we may have had network issues at that time, so the server still thinks we own the item
                        You only need to notify the server here if you had network errors at the time of the purchase.  Calling again here is safe (it won't buy additional copies) 
                        Or you can just show the user a success and that they own the item */
                    Console.WriteLine("[Store]: Calling RestorePurchases again because CompleteTransaction failed previously.");
                    // The restore call is repeated here to bring the server back in line after a
                    // possible earlier network failure.
                    var purchaseResult = await model.RestorePurchases();
                    foreach (Purchase purchase in purchaseResult.Purchases)
                        if (await InAppPurchaseManager.StoreProduct(purchase.ProductIdentifier) == productId)
                        {
                            transactionIdentifier = null;
                            break;
                        }

                    // Returns Success whether or not the loop finds a restored purchase matching
                    // productId.
                    return PurchaseProductRequestStatus.Success;
                }

                // Initiate the purchase request
                var shouldComplete = false;
                bool consumable = localizedProduct.Product.Consumable;

                string userId = await model.GetStoredUserID();
                // The consumable flag comes from the product definition and is passed through so
                // the model can treat repeat purchases accordingly.
                PurchaseResult result = await model.Purchase(userId, productId, consumable);



                // Success completes with the store's transaction id. Failed and AlreadyConsumed
                // still run FinishPurchase, but with a null transaction id. Any other result skips
                // completion and returns Failed.
                switch (result.Purchase.Result)
                {
                    case PurchaseResultType.Success:
                        {
                            shouldComplete = true;
                            transactionIdentifier = result.Purchase.TransactionIdentifier;
                            hasTransactionOnRecord = true;
                            break;
                        }
                    case PurchaseResultType.Failed:
                    case PurchaseResultType.AlreadyConsumed:
                        {
                            shouldComplete = true;
                            break;
                        }
                    default:
                        break;
                }

                if (shouldComplete)
                {
                    try
                    {
                        string receipt = GetReceipt();
                        // FinishPurchase runs before content is provided, so content is downloaded
                        // only after the server has accepted the purchase and its receipt.
                        await model.FinishPurchase(userId, productId, transactionIdentifier, receipt);

                        // Any exception thrown here other than FinishPurchaseFailedException,
                        // including ProvideContentFailedException, is caught by the general catch
                        // below. The method then returns Failed rather than that exception's own
                        // status.
                        await ContentProvider.ProvideContent(productId); // download multiple content, not just one relative to this success
                        // Success does not depend on the boolean that ProvideContent returns.
                        return PurchaseProductRequestStatus.Success;
                    }
                    catch (FinishPurchaseFailedException fe)
                    {
                        Console.WriteLine("[Store]: make sure FinishPurchase has succeed at this point and not just call it once with no retries. CompleteTransaction will fail if FinishPurchase fails at this point.");
                        if (hasTransactionOnRecord)
                            model.CompleteTransaction(productId, transactionIdentifier);
                        // Passes the status carried by the exception on to the caller.
                        return fe.Status;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("[Store]: make sure FinishPurchase has succeed at this point and not just call it once with no retries. CompleteTransaction will fail if FinishPurchase fails at this point.");
                        if (hasTransactionOnRecord)
                            await model.CompleteTransaction(productId, transactionIdentifier);
                    }
                }

                // Reached when the purchase result was not one of the three handled types, or when
                // completion failed with a general exception.
                return PurchaseProductRequestStatus.Failed;
            }
            catch (Exception ex)
            {
                // Catches failures before or outside the completion block, such as the delivery
                // check, restore, user id lookup or the purchase call. Only
                // ProvideContentFailedException keeps its own status; everything else maps to
                // Failed.
                if (ex is ProvideContentFailedException)
                {
                    ProvideContentFailedException pe = (ProvideContentFailedException)ex;
                    if (hasTransactionOnRecord)
                        await model.CompleteTransaction(productId, transactionIdentifier);
                    return pe.Status;
                }

                if (hasTransactionOnRecord)
                    await model.CompleteTransaction(productId, transactionIdentifier);

                return PurchaseProductRequestStatus.Failed;
            }
        }

        private static async Task<bool> ProvideContent(string productId)
        {
            // Awaits ContentProvider.ProvideContent and passes its boolean on unchanged.
            return await ContentProvider.ProvideContent(productId);
        }

        private static string GetReceipt()
        {
            // Reads the App Store receipt file from the main bundle's receipt URL and decodes its
            // bytes as UTF-8 text.
            return NSString.FromData(NSData.FromUrl(NSBundle.MainBundle.AppStoreReceiptUrl), NSStringEncoding.UTF8);
        }

        /// <summary>
        /// Returns how many items were restored across two passes, server-held purchases first and
        /// then store-restored ones. Any exception returns 0 and discards the partial count.
        /// </summary>
        public async static Task<int> RestorePurchases()
        {
            try
            {
                Model model = Model.Instance;
                int itemsRestoredCount = 0;

                string userId = await model.GetStoredUserID();
                // first try to restore from the server
                PurchaseResult result = await model.GetPurchases(userId);

                foreach (Purchase purchase in result.Purchases)
                {
                    // StoreProduct maps the purchase's identifier to a product id. Purchases that
                    // map to null are skipped entirely.
                    var productId = await InAppPurchaseManager.StoreProduct(purchase.ProductIdentifier);
                    if (productId != null)
                    {
                        string receipt = purchase.Receipt;
                        if (string.IsNullOrEmpty(receipt)) // no receipt on server, try to get the receipt from GetReceipt
                            receipt = GetReceipt();

                        // A receipt equal to "sandbox", compared ignoring case, skips validation
                        // but still gets its content provided.
                        if (!String.Equals(receipt, "sandbox", StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                var validateResult = await model.ValidateReceipt(userId, receipt);
                                if (validateResult.IsSuccess)
                                {
                                    // Adds every purchase the receipt validated, not one per loop
                                    // item. For example, a receipt that validates three purchases
                                    // adds 3.
                                    itemsRestoredCount += validateResult.ValidatedPurchases.Count;
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        // Content is provided even when validation failed or threw, because
                        // validation errors are swallowed above.
                        await ContentProvider.ProvideContent(productId);

                    }
                }

                // The second pass runs even if the first one found purchases.
                result = await model.RestorePurchases();

                foreach (Purchase purchase in result.Purchases)
                {
                    var productId = await InAppPurchaseManager.StoreProduct(purchase.ProductIdentifier);
                    if (productId != null)
                    {
                        // Counts each known store-restored product once, on top of the first pass.
                        // A product validated in the first pass and restored again here is counted
                        // in both, for example 2 plus 1 gives 3.
                        itemsRestoredCount++;

                        string receipt = purchase.Receipt;
                        if (string.IsNullOrEmpty(receipt)) // no receipt on server, try to get the receipt from GetReceipt
                            receipt = GetReceipt();

                        model.FinishPurchase(userId, productId, purchase.TransactionIdentifier, receipt);

                        await ContentProvider.ProvideContent(productId);
                    }
                }

                return itemsRestoredCount;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Stores isPurchased as "true" or "false" under the product id, replacing any earlier
        /// value.
        /// </summary>
        public async static Task<bool> SetPurchasedStatus(bool isPurchased, string productId)
        {
            // write to keychain
            var result = await HandleSaveCredentials(productId, BoolAsString(isPurchased));

            return false;
        }

        public async static Task<bool> GetPurchaseStatus(string productId)
        {
            string result = await HandleLoadCredentials(productId);
            // Returns true only when the stored string converts to true through AsBool.
            if (await result.AsBool())
            {
                return true;
            }

            return false;

        }

        private async static Task HandleDeleteCredentials(string displayKeyChainValue)
        {
            await Model.DeletePassword(displayKeyChainValue);
        }

        private async static Task<string> HandleLoadCredentials(string keyChainValue)
        {
            return await Model.RetrievePassword(keyChainValue);
        }

        /// <summary>
        /// Deletes the existing entry before storing the new one. A missing entry, reported as
        /// KeyValueNotFoundException, is ignored so the first save succeeds, but other delete
        /// errors propagate to the caller. Any failure while storing returns false.
        /// </summary>
        private async static Task<bool> HandleSaveCredentials(string keyChainValue, string displayTextField)
        {
            try
            {
                await Model.DeletePassword(keyChainValue);
            }
            catch (KeyValueNotFoundException)
            {
                // nop
            }

            try
            {
                await Model.StoreUsername(keyChainValue, displayTextField);
                return true;
            }
            catch (Exception e)
            {

                return false;
            }

        }

        private static string BoolAsString(bool boolean)
        {
            // Writes lowercase literals, matching what GetPurchaseStatus reads back.
            return boolean ? "true" : "false";
        }
    }
}
