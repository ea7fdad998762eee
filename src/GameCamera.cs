using System;
using UnityEngine;

/// <summary>
/// The town camera: zoom steps, following a target and restrictions on moving it.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public enum ZoomLevel
    {
        Close,
        One,
        Far
    }

    [Flags]
    public enum Restriction
    {
        NONE = 0,
        MOVE = 1,
        ZOOM = 2
    }

    public static GameCamera instance { get; set; }

    public static event Func<Transform, bool, Transform> OnClickEntity;
    public event Action<Transform> OnDragStart;
    public event Action onDragEnd;

    public float[] ZoomSizes = { 5f, 8f, 12f };
    public Vector3 Offset = new Vector3(0, 20, -20);

    static Restriction restrictions;

    public Transform Target { get; private set; }
    public int ZoomIndex { get; private set; }

    void Awake()
    {
        instance = this;
        ZoomIndex = (int)ZoomLevel.One;
    }

    /// <summary>
    /// The ground point under the pointer: the camera looks straight down, one screen pixel to a
    /// world unit, screen x and y on the ground's x and z.
    /// </summary>
    public Vector3 ScreenPointToNavCoord()
    {
        return new Vector3(Input.mousePosition.x, 0f, Input.mousePosition.y);
    }

    public static Restriction GetRestrictions()
    {
        return restrictions;
    }

    public void Zoom(ZoomLevel _level)
    {
        Zoom((int)_level, true);
    }

    public void Zoom(int _level, bool _animated)
    {
        if ((restrictions & Restriction.ZOOM) != 0)
            return;
        ZoomIndex = Mathf.Clamp(_level, 0, ZoomSizes.Length - 1);
    }

    public void Follow(Transform _target)
    {
        Target = _target;
    }

    public void ClearTarget()
    {
        Target = null;
    }

    /// <summary>
    /// Moves the camera over the object at once; _follow keeps it there while the object moves.
    /// </summary>
    public void ShowObject(Transform _target, GameObject _highlight = null, bool _follow = false, Vector3 _offset = default(Vector3), bool _zoom = true)
    {
        transform.position = _target.position + _offset + Offset;
        if (_zoom)
            Zoom(ZoomLevel.Close);
        Target = _follow ? _target : null;
    }

    void LateUpdate()
    {
        if (Target != null && (restrictions & Restriction.MOVE) == 0)
            transform.position = Target.position + Offset;
    }
}
