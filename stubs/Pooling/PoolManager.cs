// Stand-in for the pooling package's PoolManager: the named SpawnPools of the game.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    public static readonly PoolDictionary Pools = new PoolDictionary();

    /// <summary>The pools by name; Create makes a GameObject holding a new SpawnPool.</summary>
    public class PoolDictionary : Dictionary<string, SpawnPool>
    {
        public SpawnPool Create(string poolName)
        {
            var pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            pool.poolName = poolName;
            this[poolName] = pool;
            return pool;
        }
    }
}
