// Stand-in for the EasyMobile plugin (ads, in-app purchases, native alerts, sharing, rating). Ads and billing
// are plain stand-ins: a purchase is never paid, a rewarded ad is always ready and completes at once.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace EasyMobile
{
    public class IAPProduct
    {
        public string Name;
    }

    /// <summary>Billing here is unpaid: every purchase fails.</summary>
    public static class IAPManager
    {
        public static event Action<IAPProduct> PurchaseCompleted;
        public static event Action<IAPProduct> PurchaseFailed;

        public static void Purchase(string productName)
        {
            Console.WriteLine("purchase: " + productName + " (unpaid)");
            if (PurchaseFailed != null)
            {
                PurchaseFailed(new IAPProduct { Name = productName });
            }
        }
    }

    public static class InAppPurchasing
    {
        public static event Action RestoreCompleted;
        public static event Action RestoreFailed;

        /// <summary>There is no purchase to restore.</summary>
        public static void RestorePurchases()
        {
            if (RestoreCompleted != null)
            {
                RestoreCompleted();
            }
        }

        public static ProductMetadata GetProductLocalizedData(string productName) => new ProductMetadata();
    }

    public enum RewardedAdNetwork
    {
        None
    }

    public class AdLocation
    {
        public static readonly AdLocation Default = new AdLocation();
    }

    public static class Advertising
    {
        public static event Action<RewardedAdNetwork, AdLocation> RewardedAdCompleted;
        public static event Action<RewardedAdNetwork, AdLocation> RewardedAdSkipped;

        public static bool IsRewardedAdReady() => true;

        public static void ShowRewardedAd()
        {
            Console.WriteLine("ad: rewarded video played");
            if (RewardedAdCompleted != null)
            {
                RewardedAdCompleted(RewardedAdNetwork.None, AdLocation.Default);
            }
        }

        public static void HideBannerAd()
        {
            Console.WriteLine("ad: banner hidden");
        }
    }

    public static class AdManager
    {
        public static void RemoveAds()
        {
            Console.WriteLine("ad: ads removed");
        }
    }

    public static class NativeUI
    {
        /// <summary>
        /// Prints the title and message where EasyMobile shows a native alert dialog.
        /// </summary>
        public static void Alert(string title, string message)
        {
            Console.WriteLine("alert: " + title + ": " + message);
        }
    }

    public static class MobileNativeShare
    {
        public static string SaveScreenshot(string filename)
        {
            Console.WriteLine("share: screenshot saved as " + filename + ".png");
            // No file is written here, unlike EasyMobile, which saves the screenshot as a PNG.
            return filename + ".png";
        }

        public static Texture2D CaptureScreenshot() => new Texture2D { name = "screenshot" };

        /// <summary>
        /// Prints instead of opening the platform share sheet; the texture and subject are ignored.
        /// </summary>
        public static void ShareTexture2D(Texture2D texture, string filename, string message, string subject)
        {
            Console.WriteLine("share: " + filename + ": " + message);
        }
    }

    /// <summary>No store can be asked for a rating here.</summary>
    public static class MobileNativeRatingRequest
    {
        public static bool CanRequestRating() => false;

        public static void RequestRating()
        {
        }
    }
}

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString;
    }
}
