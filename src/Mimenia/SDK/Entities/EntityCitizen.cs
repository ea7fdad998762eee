using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A townsman that greets the player with an animation of its view.
    /// </summary>
    public class EntityCitizen : EntityNPC
    {
        public void PlayHello(string _state)
        {
            if (ViewObject == null)
                return;

            var animator = ViewObject.GetComponentInChildren<Animator>();
            if (animator != null)
                animator.Play(_state);
        }
    }
}
