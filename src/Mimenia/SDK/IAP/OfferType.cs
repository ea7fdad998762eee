using System;

namespace Mimenia.SDK.IAP
{
    /// <summary>
    /// A timed special offer: the good sold, the good it is compared with, who may get it and for how long.
    /// </summary>
    [Serializable]
    public class OfferType
    {
        public VirtualGood myGood;
        public VirtualGood baseGood;
        public int sale;
        /// <summary>
        /// Seconds the offer runs.
        /// </summary>
        public int offerTime;
        /// <summary>
        /// Seconds after the offer before another may start.
        /// </summary>
        public int Cooldown;
        public int LevelStart;
        public bool CheckPays;
        public int minPays;
        public int maxPays;
    }
}
