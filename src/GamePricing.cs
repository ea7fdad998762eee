using System;
using Mimenia.SDK.Entities;

/// <summary>
/// Gem prices of coins and of waiting time, rounded up so nothing is ever free.
/// </summary>
public static class GamePricing
{
    public static int CoinsPerGem = 10;
    public static int SecondsPerGem = 60;

    public static event Action PriceCalculationModified;

    public static int CoinPrice(int _coins)
    {
        return (int) Math.Ceiling((double) _coins / CoinsPerGem);
    }

    public static int SpeedUpPrice(long _seconds)
    {
        return (int) Math.Ceiling((double) _seconds / SecondsPerGem);
    }

    /// <summary>
    /// The price of finishing the queue's running job now.
    /// </summary>
    public static int SpeedUpPrice(ComponentJobQueueData _jobs)
    {
        var job = _jobs.GetCurrentJob();
        return job == null ? 0 : SpeedUpPrice((int) job.Timer);
    }
}
