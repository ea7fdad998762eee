using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// A thing placed on the map, with its box; a tap on something it carries is a tap on it.
/// </summary>
public class MapObject : MonoBehaviour
{
    public BoxCollider Collider;

    /// <summary>
    /// Every map object in the scene.
    /// </summary>
    public static List<MapObject> objectList = new List<MapObject>();

    /// <summary>
    /// The ground it takes: its collider's box, or a unit box where it stands.
    /// </summary>
    public Bounds BoundingBox
    {
        get { return Collider != null ? new Bounds(Collider.GetPoint(), Collider.size) : new Bounds(transform.position, Vector3.one); }
    }

    void Awake()
    {
        objectList.Add(this);
    }

    void OnDestroy()
    {
        objectList.Remove(this);
    }

    public void OnTap()
    {
        Map.Tap(gameObject);
    }

    private Action onDrop;
    private Action onCancel;

    /// <summary>
    /// Follows the pointer over the nav grid until the button is let go: there _onDrop runs if the
    /// entity's rule allows the node, else _onCancel.
    /// </summary>
    public void StartDrag(Action _onDrop, Action _onCancel)
    {
        onDrop = _onDrop;
        onCancel = _onCancel;
    }

    void Update()
    {
        if (onDrop == null) return;

        EntityBase entity = GetComponent<EntityView>().Entity;
        var map = entity.GetData<ComponentMapObjectData>();
        Vector3 position = Map.SnapToNavGrid(GameCamera.instance.ScreenPointToNavCoord(), map.MapSize.Ceil());
        if (Input.GetMouseButton(0))
        {
            entity.ViewObjectPosition = position;
            return;
        }

        Action drop = onDrop;
        Action cancel = onCancel;
        onDrop = null;
        onCancel = null;
        var node = AstarPath.active.astarData.gridGraph.GetNearest(position).node;
        if (map.IsNodeAvailable == null || map.IsNodeAvailable(this, entity.EntityData, node))
            drop();
        else
            cancel();
    }
}
