using System.Collections;
using UnityEngine;

/// <summary>
/// The look of a walking unit.
/// </summary>
public class UnitAppearance : MonoBehaviour
{
    /// <summary>
    /// Animations a unit may play while it waits at a UnitPathPosition.
    /// </summary>
    public enum AnimationState
    {
        Idle
    }

    /// <summary>
    /// The node that tap animations squash and stretch.
    /// </summary>
    public Transform ScalingNode;

    [SerializeField]
    protected Animator animator;

    /// <summary>
    /// Stops in the idle pose while the unit waits.
    /// </summary>
    public void OnPause()
    {
        animator.Play(AnimationState.Idle.ToString());
    }

    public float CurrentAnimationTime()
    {
        return animator.GetCurrentAnimatorStateInfo(0).length;
    }

    /// <summary>
    /// Plays the unit's idle animation over and over on _owner's coroutines, in place of the loop
    /// held in _routine.
    /// </summary>
    public static void StartAnimationLoop(UnitAppearance _unit, MonoBehaviour _owner, ref Coroutine _routine)
    {
        if (_routine != null)
            _owner.StopCoroutine(_routine);
        _routine = _unit != null ? _owner.StartCoroutine(_unit.AnimationLoop()) : null;
    }

    private IEnumerator AnimationLoop()
    {
        while (true)
        {
            animator.Play(AnimationState.Idle.ToString());
            yield return new WaitForSeconds(Mathf.Max(CurrentAnimationTime(), 1f));
        }
    }
}
