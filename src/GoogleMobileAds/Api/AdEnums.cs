/*
 * Ad targeting gender values and the one native ad type, CustomTemplate.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    public enum NativeAdType
    {
        CustomTemplate = 0
    }
}
