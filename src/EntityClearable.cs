/*
 * Map entity that can be cleared once the player meets its level and quest gate. It finds the
 * ClearableObject in its view and forwards clearing begin and end to it. A successful end grants
 * items, throws item objects out around the view, creates the EntityOnClear entity and destroys
 * this one. Both outcomes go out through OnClearEnd and the static OnGlobalClearEnd.
 */
using System;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;

[HideEntities]
public class EntityClearable : EntityBase
{
    ClearableObject obj;
    private EntityData viewedAs;

    public int Level = 1;
    [Id(typeof(QuestDatabase))]
    public int QuestRequired = -1;

    [Id(typeof(EntityDatabase))]
    [Tooltip("Сущность, создаваемая при очистке")]
	public int EntityOnClear = -1;

    public ItemLight[] GiveOnClear = new ItemLight[0];
    public ItemLight[] SpawnOnClear = new ItemLight[0];
    
    public override EntityData EntityData
    {
		get
		{
			// Reports the EntityOnClear data when that id resolves, and the base data otherwise.
			return viewedAs ?? base.EntityData;
		}
    }

    public event Action<bool> OnClearEnd;

    protected override void Init()
    {
        var mapObjectData = GetData<ComponentMapObjectData>();
        mapObjectData.OnSelectFirst += CheckLevel;

        viewedAs = EntityDatabase.instance[EntityOnClear];
    }

    static public event Action<EntityClearable, bool> OnGlobalClearEnd;

    /// <summary>
    /// Returns true after showing a floating message when the player's level is below Level, or
    /// when the required quest is neither playing nor complete. Otherwise it returns false.
    /// </summary>
    bool CheckLevel(bool _b)
    {
        if (Player.level < Level)
        {
            SoaringText.instance.Init(Level, 1f);
            return true;
        }

		var quest = QuestDatabase.Instance[QuestRequired];
        if (quest != null && !Player.Quests.IsPlayingOrComplete(quest))
        {
            SoaringText.instance.Init(Language.Get("wait_button", quest.name.Localize()));
            return true;
        }

        return false;
    }

    public void ClearingBegin()
    {
        if (obj != null)
            obj.ClearingBegin();
    }

    public bool ClearingEnd()
    {
        if (obj != null)
        {
            return obj.ClearingEnd();
        }
        return false;
    }

    protected override GameObject ViewObjectInstantiate(EntityData _entity)
    {
        // Ignores the passed data and always instantiates from EntityDataActual.
        return base.ViewObjectInstantiate(EntityDataActual);
    }

    protected override void OnViewEnable()
    {
        obj = GetViewComponent<ClearableObject>();
        if (obj != null)
        {
            // Unsubscribed in OnViewDisable, so a replaced view does not keep calling this entity.
            obj.OnClearEnd += DestroyOnClear;
        }
    }

    void DestroyOnClear(bool _b)
    {
        if (_b)
        {
            Player.Items.AddItems(ItemLight.AsItems(GiveOnClear), ViewGameObject, StatisticTag.DESTROY, ProcessMethod.NoCheck);
            foreach (ItemLight item in SpawnOnClear)
            {
                // Each item is placed at the view position plus an Extensions.RandomXZ offset. It
                // gets a particle with 3 units of upward speed plus a RandomXZ push, bounce, and
                // 9.81 downward gravity.
                ItemObject itemObj = ItemObject.Create(item, ViewObjectPosition + Extensions.RandomXZ(Vector3.one, -.5f, .5f));
                ObjectParticle objParticle = itemObj.gameObject.AddComponent<ObjectParticle>();
                objParticle.Life = -1;
                objParticle.Drag = new Vector3(.98f, 1f, .98f);
                objParticle.BounseKoef = new Vector3(.6f, -.25f, .6f);
                objParticle.UseBounce = true;
				objParticle.Speed = Vector3.up * 3f + Extensions.RandomXZ(new Vector3(1f, 0f, 1f), -1f, 1f);
                objParticle.Gravity = Vector3.down * 9.81f;
            }

            EntityData spawn = EntityDatabase.instance[EntityOnClear];
            if (spawn != null) {
                EntityBase entity = Create(spawn, ViewObjectPosition, null, Controller);
                entity.ViewObjectCreate();
            }

            GameObject.Destroy(obj.gameObject, 3f);
            // Destroy is told not to remove the view object, which is instead destroyed separately
            // after 3 seconds.
            Destroy(false, false);
           
        }

        // Raised on failure too, so listeners learn of every ended session.
        OnClearEnd.Execute(_b);
        OnGlobalClearEnd.Execute(this, _b);
    }
    protected override void OnViewDisable()
    {
        if (obj != null)
        {
            obj.OnClearEnd -= DestroyOnClear;
        }
        obj = null;
    }
}
