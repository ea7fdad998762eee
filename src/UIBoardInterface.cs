/*
 * Lists one BoardOrderItem per entry of the board's Tasks. OnOpen subscribes to the board's three
 * events and OnClose removes the same three, so each open pairs with one close.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Quests;
using UnityEngine;

/// <summary>
/// The order board's orders, one row per slot; redrawn on the board's events.
/// </summary>
public class UIBoardInterface : WindowBase
{
    [SerializeField] protected GUIList ordersList;

    private EntityBoard board;

    public override bool Open(EntityBase _entity)
    {
        // An entity that is not an EntityBoard makes this cast throw before base.Open runs.
        board = (EntityBoard) _entity;
        return base.Open(_entity);
    }

    public override void OnOpen()
    {
        board.OnQuestComplete += Redraw;
        board.OnQuestRejected += Redraw;
        board.OnGenerateTasks += Redraw;
        Redraw(board);
    }

    public override void OnClose()
    {
        board.OnQuestComplete -= Redraw;
        board.OnQuestRejected -= Redraw;
        board.OnGenerateTasks -= Redraw;
    }

    /// <summary>
    /// Adapts the two-argument quest events to a full redraw; the quest passed in is not used.
    /// </summary>
    void Redraw(EntityBoard _board, QuestInfo _quest)
    {
        Redraw(_board);
    }

    void Redraw(EntityBoard _board)
    {
        ordersList.Clear(0);
        for (int i = 0; i < _board.Tasks.Length; i++)
            ordersList.getElement<BoardOrderItem>(i, true).Init(_board, _board.Tasks[i]);
    }
}
