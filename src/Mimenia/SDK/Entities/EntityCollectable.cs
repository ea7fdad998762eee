/*
 * A base for map entities the player collects, maybe several times, each time using up a required
 * item unless forced. Collect checks the item and holds back item effects while the static
 * OnCollect handlers run. It then removes the item and lowers Lives, and plays an animation before
 * DoCollect releases the held effects. When Lives reach zero, DoCollect removes the entity with a
 * shrink tween. LivesMax and the required item come from the FilterValues local data, and the
 * current Lives count is saved under lv.
 */
using System;
using System.Collections;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
	[RequireComponent(typeof (ComponentMapObject), typeof (ComponentFilter), typeof (ComponentAnimator))]
	public abstract class EntityCollectable : EntityBase
	{
		public static event Func<EntityCollectable, bool, bool> OnCollect;

		public static event Func<EntityCollectable, IEnumerator> OnCollectAnimation;

		public static event Action<EntityCollectable> OnCollected;

		public byte LivesMax { get; protected set; }

		public ItemData ItemRequired { get; protected set; }

		public byte Lives { get; protected set; }

		protected ComponentAnimatorData anims;
		protected Coroutine CurrentAnimation;

		private FilterValuesLocalData GetFilter()
		{
			var filter = Filter<FilterValuesGlobalData, FilterValuesLocalData>.GetLocals(EntityData);
			if (filter == null)
			{
				Debug.LogError("FilterValues not found!");
				return null;
			}

			return filter;
		}

		protected override void Init()
		{
			base.Init();
			FilterValuesLocalData filter = GetFilter();
			if (filter == null)
				return;

			// Defaults to one life. Lives is filled only while it is still zero, so a value set
			// earlier is kept.
			LivesMax = filter.GetValue("Lives", (byte) 1);
			ItemRequired = filter.GetValue<ItemData>("Required");
			if (Lives == 0)
				Lives = LivesMax;

			// Items needed at level 1 or lower add no level gate. Otherwise a click from a player
			// below that level shows a level hint and returns true.
			if (ItemRequired != null && ItemRequired.Level > 1)
				GetData<ComponentMapObjectData>().OnSelectFirst += _b =>
				{
					if (Player.level < ItemRequired.Level)
					{
						SoaringText.instance.Init(ItemRequired.Level, 1f);
						return true;
					}

					return false;
				};

			anims = GetData<ComponentAnimatorData>();
		}

		public virtual bool CanCollect()
		{
			// No collect is allowed while a collect animation is running.
			if (CurrentAnimation != null)
				return false;

			if (ItemRequired == null)
				return true;

			return Player.Items.ItemCount(ItemRequired.id) > 0;
		}

		public virtual bool Collect(bool _forced = false)
		{
			if (CurrentAnimation != null)
				return false;
			// A forced collect skips both the required-item check and its removal.
			var need = !_forced && ItemRequired != null;
			if (need && !Player.Items.CanRemoveItem(ItemRequired.id, 1))
				return false;

			// Item effects raised by the OnCollect handlers are held back; if Execute reports
			// false, the delay is ended and nothing is removed.
			Player.Items.EffectDelayBegin();
			if (!Extensions.Execute(OnCollect, this, _forced))
			{
				Player.Items.EffectDelayEnd();
				return false;
			}

			PlayerItems.EffectStack stack = Player.Items.EffectDelayEnd();
			if (need)
				Player.Items.RemoveItem(ItemRequired.id, 1, ViewGameObject, StatisticTag.ANTIQUES);

			CollectLivesChange();
			Extensions.Execute(OnCollected, this);

			if (Lives <= 0)
				IsTemporary = true;

			IEnumerator anim = null;
			Animator animator = GetViewComponentInChildren<Animator>();
			// With an Animator, the built-in animation is waited on and the event's coroutine runs
			// alongside it. Without one, the event's coroutine is the one waited on; for a
			// multicast delegate that is the last handler's result.
			if (animator != null)
			{
				anim = CollectAnimation(animator);
				if (OnCollectAnimation != null)
				{
					IEnumerator onCollectAnimation = OnCollectAnimation(this);
					if (onCollectAnimation != null)
						Player.StartCoroutine(onCollectAnimation);
				}
			}
			else if (OnCollectAnimation != null)
				anim = OnCollectAnimation(this);


			if (anim != null)
			{
				// DoCollect runs after the animation, but true is returned at once.
				Player.StartCoroutine(CompleteCollection(anim, () => { DoCollect(stack); }));
				return true;
			}

			return DoCollect(stack);
		}

		private IEnumerator CollectAnimation(Animator animator)
		{
			animator.Play("on");
			yield return null;
			AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
			// Waits 90% of the clip length, read one frame after Play once the new state is
			// current; a 2 s clip waits 1.8 s.
			yield return new WaitForSeconds(currentState.length*0.9f);
		}

		private bool DoCollect(PlayerItems.EffectStack _stack)
		{
			foreach (PlayerItems.OnItemUpdateStack upd in _stack.Stack)
			{
				// Each held effect is pointed at the current view object before the stack is
				// executed.
				upd.Object = ViewGameObject;
			}

			Player.Items.EffectDelayExecute(_stack);

			if (Lives <= 0 && ViewGameObject != null)
			{
				// Destroy(false, false) leaves the view object in place; it shrinks for 0.8 s and
				// then Unity destroys it.
				Destroy(false, false);
				TweenScaleMulti.Begin(ViewGameObject, .8f, ViewObjectTransform.localScale,
					Vector3.one, Vector3.one*1.1f, Vector3.zero);
				UnityEngine.Object.Destroy(ViewGameObject, 0.8f);
			}

			return true;
		}

		private IEnumerator CompleteCollection(IEnumerator _anim, Action _onComplete)
		{
			// CurrentAnimation is non-null only while the inner coroutine runs, which blocks
			// CanCollect and Collect.
			CurrentAnimation = Player.StartCoroutine(_anim);
			yield return CurrentAnimation;
			CurrentAnimation = null;

			_onComplete();
		}

		protected virtual void CollectLivesChange()
		{
			// Stops at zero, since the byte count must not wrap.
			if (Lives > 0)
				Lives--;
		}

		#region GameObject

		public override JsonObject Serialize()
		{
			JsonObject data = base.Serialize();
			data.Add("lv", Lives);
			return data;
		}

		public override void Deserialize(JsonObject _data)
		{
			base.Deserialize(_data);
			// A missing lv key falls back to LivesMax.
			Lives = _data.Get("lv", LivesMax);
		}

		#endregion
	}
}
