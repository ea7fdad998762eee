/*
 * Builds a road from a draggable placeholder that follows the pointer on the map. When the
 * placeholder is dropped, its position goes to a road singleton as a new point and the builder
 * then destroys itself. CreateDraggable finds the builder entry in the database and snaps the
 * start position to the nav grid. It then creates the entity, applies the entity's data and view,
 * and starts the drag with a drop callback and a cancel callback. ApplyEntity sets the id, price
 * pack, map size and drag rule that BuildRoad and TakeMoney later read.
 */
using System;
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Road;


[RequireComponent(
    typeof(ComponentJobQueue),
    typeof(ComponentMapObject)
)]
public class EntityRoadBuilder : EntityBase
{
  
    public int EntityID;
    /// <summary>
    /// Only the id is stored: each get looks the entry up again in EntityDatabase by EntityID.
    /// </summary>
    public EntityData Entity
    {
        set
        {
            EntityID = value.id;
        }
        get
        {
            return EntityDatabase.instance[EntityID];
        }
    }
    /// <summary>
    /// Set in ApplyEntity from the entity's pack for this Player; TakeMoney reads its item type and
    /// price.
    /// </summary>
    public EntityBuildData Pack { get; private set; }

    public event Action OnPlaced;

    public static EntityRoadBuilder CreateDraggable(EntityData _entity)
    {
        var l_listBuilders = EntityDatabase.instance.GetByBehaviour<EntityRoadBuilder>();
        if (l_listBuilders == null || l_listBuilders.Count == 0)
        {
            Debug.LogError("Can't find object with EntityRoadBuilder behaviour in the database!");
            return null;
        }
        DatabaseEntry l_entityDatabase = null;
        // The loop does not stop at a match, so when several entries share the name, the last one
        // in the list is used.
        foreach (var entityDatabase in l_listBuilders)
        {
            if (entityDatabase.name == _entity.name)
            {
                l_entityDatabase = entityDatabase;
            }
        }
        EntityData l_Data = (EntityData)l_entityDatabase;

        Vector3 position = GameCamera.instance.ScreenPointToNavCoord();
        
        // The grid snap uses the footprint size from the map settings, passed through Ceil.
        position = Map.SnapToNavGrid(position, l_Data.GetSettings<ComponentMapObjectSettings>().Size.Ceil());
        EntityRoadBuilder l_roadBuilder = (EntityRoadBuilder)Create(l_Data, position);
        // Create is given the database entry, but ApplyEntity then uses the caller's _entity, so
        // id, pack and settings come from _entity.
        l_roadBuilder.ApplyEntity(_entity);
        EntityView entityView = l_roadBuilder.ViewObjectCreate(_entity);
        MapObject mapObject = entityView.GetComponent<MapObject>();
        // OnPlaced is raised when the drag is dropped, before the road is built.
        mapObject.StartDrag(delegate { l_roadBuilder.OnPlaced.Execute(); l_roadBuilder.BuildRoad(); }, 
            delegate { l_roadBuilder.Destroy(); });
       
        return l_roadBuilder;
    }

    public void ApplyEntity(EntityData _entity)
    {
        Entity = _entity;
        Pack = _entity.GetPack(Player);
        var l_mapData = GetData<ComponentMapObjectData>();
        ComponentMapObjectSettings l_mapSetting = _entity.GetSettings<ComponentMapObjectSettings>();
        // The footprint keeps the settings' x and z but takes its height from TentHeight.
        l_mapData.CustomMapSize = new Vector3(l_mapSetting.Size.x, l_mapSetting.TentHeight, l_mapSetting.Size.z);
        ApplyLogic();
    }
    
    private void ApplyLogic()
    {
        var mapSettings = Entity.GetSettings<ComponentMapObjectSettings>();
        if (mapSettings != null)
        {
            var logic = mapSettings.GetDragLogic(); 
            if (logic != null)
                GetData<ComponentMapObjectData>().IsNodeAvailable = delegate(MapObject _o, EntityData _data, Pathfinding.GraphNode _node) { return logic(_o, Entity, _node); }; 
        }
    }

    

    /// <summary>
    /// The cost is price times tiles: a price of 10 for 5 tiles removes 50 of Pack.itemType. If
    /// that removal fails, the view is removed and the payment flow opens for the full amount, and
    /// false is returned.
    /// </summary>
    public bool TakeMoney(int tileCount, Payment.EventHandler payAccepted, Payment.EventHandler payDenied)
    {
        if (!Player.Items.RemoveItem(Pack.itemType.id, Pack.price * tileCount, ViewGameObject, StatisticTag.RoadConstruction))
        {
            ViewObjectDestroy();
            Payment.Pay(new Item(Pack.itemType, Pack.price * tileCount), StatisticTag.RoadConstruction, payAccepted, payDenied, ViewGameObject);
            return false;
        }
        return true;
    }
    
    public void BuildRoad()
    { 
        // A negative id means no entity was applied; the builder is destroyed without adding a
        // point.
        if (EntityID < 0)
        {
            Debug.LogError("Can't start constuction. Entity is not assigned!");
            Destroy();
            return;
        }
          
        ViewObjectDestroy();
      
        // The entity name selects which singleton gets this builder and the drop position; any
        // other name adds no point.
        switch (Entity.name)
        {
            case "Highway":
                TheRoad.Instance.RoadBuilder = this;
                TheRoad.Instance.AddPoint(ViewObjectPosition);
                break;
            case "Path":
                Path.Instance.RoadBuilder = this;
                Path.Instance.AddPoint(ViewObjectPosition);
                break;
        }
        // The builder destroys itself in every case once the point is handed off.
        Destroy();
    }
}
