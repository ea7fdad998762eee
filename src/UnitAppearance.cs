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
}
