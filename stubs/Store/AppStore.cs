// Stand-in for the app store behind IAPWrapper: every purchase answers unpaid unless a test's own call has set it paid.
using System;
using System.Collections.Generic;

namespace Store
{
    public static class AppStore
    {
        /// <summary>Stand-in only: every product asked for, in order.</summary>
        public static readonly List<string> Requests = new List<string>();
        /// <summary>Stand-in only: products whose next purchase is paid (set only by a test).</summary>
        public static readonly HashSet<string> Paid = new HashSet<string>();

        /// <summary>Answers at once with the product and whether it was paid.</summary>
        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            Requests.Add(productId);
            onResult(productId, Paid.Remove(productId));
        }

        public static void Reset()
        {
            Requests.Clear();
            Paid.Clear();
        }
    }
}
