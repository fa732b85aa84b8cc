namespace GoogleMobileAds.Api
{
    // Native ad type.
    public enum NativeAdType
    {
        /// <summary>
        /// This is the only member, so every native ad here is a custom template.
        /// </summary>
        CustomTemplate = 0
    }
}
