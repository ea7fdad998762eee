using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the order board: an open order's goods and rewards with deliver and reject, or a
/// rejected one's time left with its speed-up.
/// </summary>
public class BoardOrderItem : MonoBehaviour
{
    [SerializeField] protected GUIList goodsList;
    [SerializeField] protected GUIList rewardsList;
    [SerializeField] protected Button deliverButton;
    [SerializeField] protected Button rejectButton;
    [SerializeField] protected Text timeText;
    [SerializeField] protected Button speedUpButton;

    private EntityBoard board;
    private QuestInfo quest;

    void Awake()
    {
        deliverButton.onClick.AddListener(() => board.TryCompleteQuest(quest));
        rejectButton.onClick.AddListener(() => board.TryRejectQuest(quest));
        speedUpButton.onClick.AddListener(() => board.SpeedUp(quest));
    }

    public void Init(EntityBoard _board, QuestInfo _quest)
    {
        board = _board;
        quest = _quest;
        // A rejected order keeps its slot until its time passes.
        var waiting = quest.time > 0;
        foreach (var part in new Component[] { goodsList, rewardsList, deliverButton, rejectButton })
            part.gameObject.SetActive(!waiting);
        timeText.gameObject.SetActive(waiting);
        speedUpButton.gameObject.SetActive(waiting);
        goodsList.Clear(0);
        rewardsList.Clear(0);
        for (int i = 0; i < quest.tasks.Count; i++)
            goodsList.getElement<DeliveryItemPrefab>(i, true).Init(quest.tasks[i].Item);
        for (int i = 0; i < quest.rewards.Count; i++)
            rewardsList.getElement<ItemPrefab>(i, true).Init(quest.rewards[i].itemID, quest.rewards[i].itemCount.ToString());
        Update();
    }

    void Update()
    {
        timeText.text = Clocks.SecToTime(quest.time - Clocks.time);
    }
}
