using System;

namespace Mimenia.SDK.IAP
{
    /// <summary>
    /// A store product: amount of the item it grants and its shown price.
    /// </summary>
    [Serializable]
    public class VirtualGood
    {
        public string tag;
        public int id;
        public int amount;
        public string price;

        /// <summary>
        /// The price as a number, e.g. 4.99 for "$4.99".
        /// </summary>
        public float Cost
        {
            get
            {
                float cost;
                float.TryParse(price.TrimStart('$'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out cost);
                return cost;
            }
        }
    }
}
