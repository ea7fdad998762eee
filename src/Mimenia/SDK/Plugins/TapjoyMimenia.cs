using TapjoyUnity;

namespace Mimenia.SDK.Plugins
{
    /// <summary>
    /// The Tapjoy offer wall for free gems.
    /// </summary>
    public static class TapjoyMimenia
    {
        public static void ShowOffers()
        {
            if (!Tapjoy.ShowOfferwall())
                SoaringText.instance.Init("no_offers");
        }
    }
}
