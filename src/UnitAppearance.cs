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
}
