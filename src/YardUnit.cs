/*
 * A Unit that, on start, walks by itself around the AutomaticWalkTarget object. It uses that
 * object's UnitPathMono path if there is one, otherwise the box of its MapObject or its own
 * BoxCollider. When a view is attached, speed and half size come from the entity's data. A tap
 * pauses the unit, plays a squash tween and forwards the tap to the parent MapObject.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using UnityEngine;

public class YardUnit : Unit
{
    public GameObject AutomaticWalkTarget;

    protected Collider collider;

    private MapObject view;

    [SerializeField]
    protected float speed = 1f;

    protected override void Awake()
    {
        base.Awake();

        collider = GetComponent<Collider>();

        // The appearance is built here only if none is set and a prefab exists.
        if (appearance == null && appearancePrefab != null)
        {
            SetupAppearance();
        }
    }

    private void Start()
    {
        view = GetComponentInParent<MapObject>();

        if (AutomaticWalkTarget)
        {
            var unitPath = AutomaticWalkTarget.GetComponent<UnitPathMono>();

            if (unitPath != null)
            {
                MoveAround(unitPath.Path, null);
            }
            else
            {
                var mapObject = AutomaticWalkTarget.GetComponent<MapObject>();
                BoxCollider col;

                if (mapObject == null)
                {
                    col = AutomaticWalkTarget.GetComponent<BoxCollider>();
                    if (col == null)
                    {
                        return;
                    }
                }
                else
                {
                    col = mapObject.Collider;
                }

                // The collider's x and z sizes give the area to wander in.
                MoveAroundGlobal(col.GetPoint(), col.size.xz());
            }
        }
    }

    public void OnTap()
    {
        Pause(2);
        appearance.OnPause();
        // Scale runs through normal, wider and flatter, taller, then back to normal.
        TweenScaleMulti.Begin(appearance.ScalingNode.gameObject, 0.3f, Vector3.one, new[]
        {
            Vector3.one, new Vector3(1.1f,0.8f,1.1f), new Vector3(0.95f, 1.1f, 0.95f), Vector3.one
        });
        if (view != null) view.OnTap();
        
    }

    public void Set(Vector3 yardCenter, float yardWidth, float yardHeight)
    {
    }

    protected override float GetHalfSize()
    {
        // The default "size" of 0.5 gives 0.25. A size of 2 in the data gives 1.
        float size = 0.5f;
        if (View != null)
            size = View.Entity.EntityData.GetValue("size", size);
        return size * 0.5f;
    }
    protected override float GetSpeed()
    {
        // Without entity data the serialized speed is used.
        float speed = this.speed;
        if (View != null)
            speed = View.Entity.EntityData.GetValue("speed", 0.5f);
        return speed;
    }
    protected override List<Unit> GetOthers()
    {
        // A new empty list each call, so no other units are taken into account.
        return new List<Unit>();
    }
}
