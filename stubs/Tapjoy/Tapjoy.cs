// Stand-in for the Tapjoy offer wall: it has no offers.
namespace TapjoyUnity
{
    public static class Tapjoy
    {
        /// <summary>Stand-in only: how often the offer wall was asked for.</summary>
        public static int Requests;

        /// <summary>False: there is no offer to show.</summary>
        public static bool ShowOfferwall()
        {
            Requests++;
            return false;
        }
    }
}
