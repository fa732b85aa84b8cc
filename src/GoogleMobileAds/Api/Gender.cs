namespace GoogleMobileAds.Api
{
    // Use this enum to set test device gender.
    public enum Gender
    {
        /// <summary>
        /// No explicit values, so Unknown is 0 and is the default.
        /// </summary>
        Unknown,  // Gender unknown
        Male,     // Male
        Female    // Female
    }
}
