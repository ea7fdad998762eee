/*
 * Marks a flat rectangle on its transform's local x–z plane that units stand in or pass through.
 * GetRandomPoint samples a point inside the rectangle. GetPoint maps a local offset to world
 * space, or into another transform's local space. IsOccupied is a runtime reservation flag that
 * pen placement sets and clears.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class UnitPathPosition: MonoBehaviour
{
    [Range(0, 100)]
    [Tooltip("Шанс на использование анимаций из списка области")]
    public byte StateChance;

    /// <summary>
    /// The Vector3 converts implicitly to a Vector2, keeping x and y.
    /// </summary>
    [Tooltip("Размер области")]
    public Vector2 Size = new Vector3(1,1);

    [Tooltip("Приблизительное время, в течении которого моб будет стоять на точке")]
    public FloatPair Wait = new FloatPair(2, 4.5f);

    [Tooltip("Список возможных анимаций")]
    public UnitAppearance.AnimationState[] States = new UnitAppearance.AnimationState[0];

    public bool IsOccupied { get; set; }

    public Vector3 Center
    {
        get { return transform.position; }
    }

    public Vector3 GetRandomPoint(bool _local = false, Transform _target = null)
    {
        // For example, a Size of (2, 1) gives x between -1 and 1 and z between -0.5 and 0.5, with
        // y fixed at 0.
        Vector3 point = new Vector3((Random.value - .5f) * this.Size.x, 0, (Random.value - .5f) * this.Size.y);
        return this.GetPoint(point, _local, _target);
    }

    public Vector3 GetPoint(Vector3 _point, bool _local = false, Transform _target = null)
    {
        // A local result with no target returns the offset unchanged.
        if (_local && _target == null) return _point;
        _point = this.transform.TransformPoint(_point);
        if (!_local) return _point;
        return _target.InverseTransformPoint(_point);
    }

    
    void OnDrawGizmosSelected()
    {
        var halfX = Size.x * 0.5f;
        var halfY = Size.y * 0.5f;
        var rb = GetPoint(new Vector3(-halfX, 0, -halfY));
        var rt = GetPoint(new Vector3(halfX, 0, -halfY));
        var lt = GetPoint(new Vector3(halfX, 0, halfY));
        var lb = GetPoint(new Vector3(-halfX, 0, halfY));
        Gizmos.DrawLine(rb, rt);
        Gizmos.DrawLine(rt, lt);
        Gizmos.DrawLine(lt, lb);
        Gizmos.DrawLine(lb, rb);
    }
}
