using System;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// One step of a tutorial: begins on its owner's targets and ends once it calls Complete.
    /// </summary>
    public class TutorialAction : MonoBehaviour
    {
        protected TutorialOwner Owner { get; private set; }

        public bool IsComplete { get; private set; }

        public event Action<TutorialAction> OnComplete;

        public void Run(TutorialOwner _owner)
        {
            Owner = _owner;
            IsComplete = false;
            Begin();
        }

        protected virtual void Begin()
        {
        }

        protected virtual void End()
        {
        }

        /// <summary>
        /// A second call does nothing, so a step that ends at once in Begin is not ended twice.
        /// </summary>
        protected void Complete()
        {
            if (IsComplete)
                return;

            IsComplete = true;
            End();
            if (OnComplete != null)
                OnComplete(this);
        }
    }
}
