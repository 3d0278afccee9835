/*
 * Native ad kinds; the only member is a custom template.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate
    }
}
