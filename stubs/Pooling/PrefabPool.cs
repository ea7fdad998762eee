// Stand-in for the pooling package's PrefabPool: the spawned and despawned copies of one prefab.
using System.Collections.Generic;
using UnityEngine;

public class PrefabPool
{
    public Transform prefab;

    /// <summary>Kept for the callers; no copies are made ahead here.</summary>
    public int preloadAmount = 1;

    internal SpawnPool spawnPool;
    internal readonly List<Transform> spawned = new List<Transform>();
    internal readonly List<Transform> despawned = new List<Transform>();

    public PrefabPool(Transform prefab)
    {
        this.prefab = prefab;
    }

    /// <summary>Reuses a despawned copy, or instantiates one under the SpawnPool, and places it.</summary>
    public Transform SpawnInstance(Vector3 pos, Quaternion rot)
    {
        Transform instance;
        if (despawned.Count > 0)
        {
            instance = despawned[0];
            despawned.RemoveAt(0);
        }
        else
        {
            instance = Object.Instantiate(prefab, spawnPool.transform);
            instance.gameObject.SetActive(false);
        }
        instance.position = pos;
        instance.rotation = rot;
        spawned.Add(instance);
        instance.gameObject.SetActive(true);
        return instance;
    }
}
