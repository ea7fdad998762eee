/*
 * Garbage entity that stays locked until a chosen quest is playing or complete, with -1 meaning no
 * quest is required. While locked, CanCollect refuses, and the first-select handler returns true.
 * That handler shows the quest's level when it exceeds the player's; otherwise it shows a
 * localized hint and points the camera at the mermaid cutscene entity if there is one. When
 * unlocked, the handler returns false and CanCollect defers to the base rules.
 */
using Mimenia.SDK.Entities;
using UnityEngine;

public class EntityQuestBlockedGarbage : EntityGarbage
{
    [Id(typeof(QuestDatabase))]
    public int QuestRequired = -1;
    
    protected override void Init()
    {
        base.Init();

        GetData<ComponentMapObjectData>().OnSelectFirst += _b =>
            {

                if(QuestRequired != -1 && !Player.Quests.IsPlayingOrComplete(QuestRequired))
                {
                    var quest = QuestDatabase.Instance[QuestRequired];

                    if(quest.Level > Player.level)
                    {
                         SoaringText.instance.Init(quest.Level);
                    }else
                    {
                        SoaringText.instance.Init("help_mermaid".Localize());

                        var mermaid = Player.Entities.GetEntity<EntityCutsceneMermaid>();
                        
                        if(mermaid != null)
                        {
                            GameCamera.instance.ShowObject(mermaid.ViewObjectTransform);
                        }
                    }
                    
                    return true;
                }
                
                return false;
            };
    }

    public override bool CanCollect()
    {
        if(QuestRequired != -1 && !Player.Quests.IsPlayingOrComplete(QuestRequired))
        {
            return false;
        }

         return base.CanCollect();
    }
}
