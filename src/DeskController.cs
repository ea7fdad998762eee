/*
 * Sets one icon per slot for the active quests of a quest manager, which is looked up on the
 * current player by a serialized component type. The manager's update event and the player's item
 * updates both trigger a full refresh of every slot.
 */
using Mimenia.SDK;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.UI;

public class DeskController : MonoBehaviour
{
    [TypeSerialisedFilter(typeof(TaskManagerBasic), false)] public TypeSerialized ManagerType;
    public Sprite IconActive;
    public Sprite IconReady;
    public Sprite IconComplete;
    public SpriteRenderer[] Icons;

    private TaskManagerBasic QuestManager;

    private void Refresh()
    {
        for (var i = 0; i < Icons.Length; i++)
        {
            var quest = QuestManager.ActiveQuests.Get(i);
            // A slot shows an icon only when the manager is available and the quest at that index
            // exists, has tasks, and is Active or Complete. A Complete quest shows IconComplete;
            // otherwise it shows IconReady or IconActive depending on quest.ready.
            if (QuestManager.IsAvailable && quest != null && (quest.state == QuestState.Active || quest.state == QuestState.Complete) && quest.tasks.Count > 0)
            {
                if(quest.state == QuestState.Complete)
                    Icons[i].sprite = IconComplete;
                else
                    Icons[i].sprite = quest.ready ? IconReady : IconActive;
            }
            else
            {
                // Clearing the sprite hides the slot instead of leaving a stale icon.
                Icons[i].sprite = null;
            }
        }
    }
    
    private void OnEnable()
    {
        // The manager is resolved on each enable and kept, so OnDisable unhooks from the same
        // instance it hooked.
        QuestManager = (TaskManagerBasic) Player.Current.GetComponent(ManagerType);
        QuestManager.OnUpdate += Refresh;
        QuestManager.Player.Items.ItemsUpdatedEvent += OnItems;
        Refresh();
    }

    private void OnDisable()
    {
        QuestManager.OnUpdate -= Refresh;
        QuestManager.Player.Items.ItemsUpdatedEvent -= OnItems;
    }

    private void OnItems(int _pId, int _pCount, StatisticTag pStatisticTag)
    {
        Refresh();
    }
}
