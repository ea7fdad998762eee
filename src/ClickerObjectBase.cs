using UnityEngine;

/// <summary>
/// Base of the town's tappable objects; plays the puff effect from the "particles" pool.
/// </summary>
public class ClickerObjectBase : MonoBehaviour
{
    public static void PlayPuff(Vector3 _position)
    {
        PlayPuff(_position, "Puff");
    }

    public static void PlayPuff(Vector3 _position, string _name)
    {
        var pool = PoolManager.Pools["particles"];
        var puff = pool.Spawn(_name);
        puff.transform.position = _position;
        foreach (var particle in puff.GetComponentsInChildren<ParticleSystem>(true))
            particle.Play();
        pool.Despawn(puff, 4.0f);
    }
}
