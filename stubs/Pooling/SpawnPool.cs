// Stand-in for the pooling package's SpawnPool: hands out copies of prefabs, taking despawned ones back for reuse.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPool : MonoBehaviour
{
    public string poolName = "";

    /// <summary>The PrefabPools by prefab name.</summary>
    public readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

    public void CreatePrefabPool(PrefabPool prefabPool)
    {
        prefabPool.spawnPool = this;
        prefabPools[prefabPool.prefab.name] = prefabPool;
    }

    public Transform Spawn(string prefabName)
    {
        return prefabPools[prefabName].SpawnInstance(Vector3.zero, Quaternion.identity);
    }

    /// <summary>Deactivates the instance and keeps it for a later Spawn.</summary>
    public void Despawn(Transform instance)
    {
        foreach (PrefabPool prefabPool in prefabPools.Values)
        {
            if (prefabPool.spawned.Remove(instance))
            {
                instance.gameObject.SetActive(false);
                prefabPool.despawned.Add(instance);
                return;
            }
        }
    }

    public void Despawn(Transform instance, float seconds)
    {
        StartCoroutine(DespawnLater(instance, seconds));
    }

    private IEnumerator DespawnLater(Transform instance, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Despawn(instance);
    }
}
