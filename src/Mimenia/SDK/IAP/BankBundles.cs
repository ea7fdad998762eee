using UnityEngine;

namespace Mimenia.SDK.IAP
{
    public static class BankBundles
    {
        /// <summary>
        /// The player's total spend in the store, in whole units of money.
        /// </summary>
        public static int BuySum
        {
            get { return int.Parse(PlayerPrefs.GetString("buy_sum", "0")); }
            set { PlayerPrefs.SetString("buy_sum", value.ToString()); }
        }
    }
}
