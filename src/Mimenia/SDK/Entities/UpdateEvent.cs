/*
 * Update timing flags; PerFrame | PerSecond is 3, meaning both.
 */
using System;

namespace Mimenia.SDK.Entities
{
    [Flags]
    public enum UpdateEvent
    {
        None = 0,
        PerFrame = 1,
        PerSecond = 2
    }
}
