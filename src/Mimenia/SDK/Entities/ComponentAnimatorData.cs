/*
 * Per-entity animator data. Only the state name set through SwitchToState is kept and saved;
 * SetBool and SetTrigger go straight to the view's Animator and are lost when the view is
 * recreated. Every call looks up the Animator again and does nothing when the view has none.
 */
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Keeps the entity's animation state and plays it on the view's Animator whenever a view is
    /// shown.
    /// </summary>
    public class ComponentAnimatorData : ComponentDataBase<ComponentAnimator, ComponentAnimatorSettings>
    {
        public string State { get; private set; }

        public void SwitchToState(string _state)
        {
            State = _state;
            Play();
        }

        private void Play()
        {
            var animator = GetComponent<Animator>();
            if (animator != null && State != null)
                animator.Play(State);
        }

        public void SetBool(string _name, bool _value)
        {
            var animator = GetComponent<Animator>();
            if (animator != null)
                animator.SetBool(_name, _value);
        }

        public void SetBool(int _id, bool _value)
        {
            var animator = GetComponent<Animator>();
            if (animator != null)
                animator.SetBool(_id, _value);
        }

        public void SetTrigger(string _name)
        {
            var animator = GetComponent<Animator>();
            if (animator != null)
                animator.SetTrigger(_name);
        }

        public void SetTrigger(int _id)
        {
            var animator = GetComponent<Animator>();
            if (animator != null)
                animator.SetTrigger(_id);
        }

        public override void OnViewEnable(EntityView _viewObject)
        {
            base.OnViewEnable(_viewObject);
            // Replays the stored state after the base handling, so a newly enabled view resumes
            // it.
            Play();
        }

        public override JsonObject Serialize()
        {
            // Saves nothing when there is no state; otherwise the state goes under key "s".
            return State == null ? null : new JsonObject { { "s", State } };
        }

        public override void Deserialize(JsonObject _data)
        {
            // Restoring does not play the state; it plays the next time a view is enabled.
            State = _data.Get<string>("s");
        }
    }
}
