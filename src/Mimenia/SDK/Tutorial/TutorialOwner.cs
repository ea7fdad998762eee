/*
 * Runs the actions in list order, starting each one with this owner and moving to the next when it
 * raises OnComplete. current is -1 before the first action and Actions.Count after the last, so
 * with an empty list Run finishes at once.
 */
using System.Collections.Generic;
using Mimenia.SDK.Entities;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Runs its actions one after another on the entities the tutorial points at.
    /// </summary>
    public class TutorialOwner
    {
        public List<EntityBase> Targets = new List<EntityBase>();
        public List<TutorialAction> Actions = new List<TutorialAction>();

        int current = -1;

        public TutorialAction Current
        {
            get { return current >= 0 && current < Actions.Count ? Actions[current] : null; }
        }

        public bool IsDone
        {
            get { return current >= Actions.Count; }
        }

        public void Run()
        {
            current = -1;
            Next(null);
        }

        void Next(TutorialAction _done)
        {
            // Unhooking stops a finished action from advancing the tutorial again if it completes
            // a second time.
            if (_done != null)
                _done.OnComplete -= Next;

            current++;
            if (IsDone)
                return;

            Current.OnComplete += Next;
            Current.Run(this);
        }
    }
}
