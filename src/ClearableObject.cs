/*
 * Counts the cleared items of a clearable view during a clearing session and decides whether the
 * session succeeded. ClearingBegin arms every item and listens for its state changes.
 * OnStateChanged moves the counter and can end the session early at ClearStopThreshold.
 * ClearingEnd judges the result, stops listening, forces every item to Cleared or back to
 * Uncleared, and raises OnClearEnd.
 */
using UnityEngine;
using System;
using Mimenia.SDK.Entities;

/// <summary>
/// Защита от дурака:
/// 1) Если оставшийся неразгребенный прогресс менбше порога: то он размечается как сделанный, окно закрывается
/// 2) После 3 неправильных разметок - отдать игроку все, принудительно закрыть
/// </summary>
public class ClearableObject : MonoBehaviour, IEntityView
{
    /// <summary>
    /// Never reset in this class, so FoolproofLevel counts every ClearingEnd call over the object's
    /// life, not just those of one session.
    /// </summary>
    int clearTries; //попыток очистить
    int clearedItems; //число разысканных тогодцев
	[NonSerialized]
    public EntityBase Owner;
    public ClearableObjectItem[] Items = new ClearableObjectItem[0];

    [Range(0f, 1f)]
    [Tooltip("После скольки процентов очискти она будет считаться успешной")]
    public float ClearThreshold = 0.9f;

    [Range(0f, 1f)]
    [Tooltip("После скольки процентов очистки окно очистки закроется автоматически, не дожидась окончания свапа")]
    public float ClearStopThreshold = 1f;

    [Tooltip("Количество попыток сбора, которые нужно, чтобы объект сдался и сам себя расчистил")]
    public int FoolproofLevel = 3;

    public float Progress
    {
        get
        {
            return (float)clearedItems / Items.Length;
        }
    }

    public event Action<bool> OnClearEnd;

    /// <summary>
    /// Начинае очистку
    /// </summary>
    public virtual void ClearingBegin()
    {
        clearedItems = 0;
        for (int i = Items.Length - 1; i >= 0; i--)
        {
            Items[i].OnStateChanged += OnStateChanged;
            Items[i].Collider.enabled =  true;
            Items[i].Life = 1;
        }
    }

    /// <summary>
    /// Проверка корректности очистки. Если очистка неудачна - вернется false, иначе - правильные объекты будут очищены UncleadToCleared
    /// </summary>
    public virtual bool ClearingEnd()
    {
        // ++clearTries runs before the || is evaluated, so every call counts a try. With
        // FoolproofLevel 3 and ClearThreshold 0.9, a session ending at 8 of 10 items fails on the
        // first two calls and succeeds on the third.
        bool succ = ++clearTries >= FoolproofLevel || Progress >= ClearThreshold;
        clearedItems = 0;

        for (int i = Items.Length - 1; i >= 0; i--)
        {
            ClearableObjectItem item = Items[i];
            // Unsubscribing before State is set keeps these forced state changes from moving the
            // counter or calling ClearingEnd again through OnStateChanged.
            item.OnStateChanged -= OnStateChanged;
            item.Collider.enabled = false;
            item.State = succ ? ClearableObjectItem.ClearState.Cleared : ClearableObjectItem.ClearState.Uncleared;
            Items[i].Life = succ ? 0 : 1;
        }

        OnClearEnd.Execute(succ);
        return succ;
    }

    void Awake()
    {
        for (int i = Items.Length - 1; i >= 0; i--)
        {
            Items[i].Owner = this;
        }
    }

    void OnStateChanged(ClearableObjectItem _item, ClearableObjectItem.ClearState _previousState, ClearableObjectItem.ClearState _clearState)
    {
        // Relies on enum order: ClearingEnd and Cleared count as cleared, and Uncleared and
        // Clearing do not. Only a crossing between these two groups changes the count.
        var wasCleared = _previousState >= ClearableObjectItem.ClearState.ClearingEnd;
        var nowCleared = _clearState >= ClearableObjectItem.ClearState.ClearingEnd;

        if (wasCleared == nowCleared)
            return;

        clearedItems += nowCleared ? 1 : -1;
        _item.Collider.enabled = !nowCleared;

        if (Progress >= ClearStopThreshold)
            ClearingEnd();
    }

    public void Init(EntityBase _base, EntityData _data)
    {
        Owner = _base;
    }
}
