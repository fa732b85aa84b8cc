using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // Summary of an custom native template ad client in Google Mobile Ads Unity
    // plugin.
    public interface ICustomNativeTemplateClient
    {

        // Returns the template ID of this custom native template ad.
        string GetTemplateId();

        // Returns an image asset as byte array. May return null.
        byte[] GetImageByteArray(string key);

        // Returns an a list of all available asset names in this CustomNativeTemplateAd
        List<string> GetAvailableAssetNames();

        // Returns a string asset. May return null if an asset exists for a given
        // key, but can not be represented as a string.
        string GetText(string key);

        // Simulates a click on the asset with assetName. If no asset with given
        // name exists, or this method is not called on the main thread, no action is
        // performed.
        void PerformClick(string assetName);

        // Records a impression, as reported to the Google Mobile Ads server. Only
        // the first call to this function will record an impression, all other
        // calls will silently fail.
        void RecordImpression();
    }
}
