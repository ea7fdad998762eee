/*
 * One piece of a clearable view. It holds the Life that dragging wears down and a State whose
 * changes play the animator state of the same name, if there is one, and notify listeners such as
 * the owning ClearableObject.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ClearableObjectItem : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    Animator anims;

    [HideInInspector]
    public ClearableObject Owner;
    [HideInInspector]
    public Collider Collider;
    [NonSerialized]
    public float Life;

    public float DamagePerSecond = 1f;
    public event Action<ClearableObjectItem, ClearState, ClearState> OnStateChanged;
    ClearState state;

    public ClearState State
    {
        get
        {
            return state;
        }
        set
        {
            // Setting the same state again does nothing, so listeners see only real changes.
            if (state == value)
                return;

            ClearState prevState = state;
            state = value;

            var label = state.ToString();
            if (anims.HasState(0, Animator.StringToHash(label)))//анимаций может и не быть
				anims.Play(label);

            OnStateChanged.Execute(this, prevState, state);
        }
    }

    public enum ClearState : byte
    {
        Uncleared,
        Clearing,
        ClearingEnd,
        Cleared
    }

    void OnEnable()
    {
        // Stays off until ClearingBegin turns it on.
        Collider.enabled = false;
    }
}
