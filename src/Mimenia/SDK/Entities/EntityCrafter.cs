/*
 * A crafting entity: clicking its own map object claims a finished drop, and its animator switches
 * to start when production begins and to end when the last job finishes.
 */
using UnityEngine;

namespace Mimenia.SDK.Entities
{
	[RequireComponent(typeof (ComponentJobQueue), typeof (ComponentAnimator))]
	public class EntityCrafter : EntityBase
	{
		protected override void Init()
		{
			base.Init();
			ComponentJobQueueData data = GetData<ComponentJobQueueData>();
			if (data != null)
			{
				ComponentMapObjectData map = GetData<ComponentMapObjectData>();
				if (map != null)
					map.OnSelectFirst += _isCurrent => OnClick(data, _isCurrent);

				ComponentAnimatorData anim = GetData<ComponentAnimatorData>();
				if (anim != null)
				{
					data.OnProduceBegin += (_data, _job) => anim.SwitchToState("start");
					data.OnProduceFinish += (_data, _job) =>
					{
						// end plays only when no job is left, so queued jobs keep the start state.
						if (!_data.GotJob())
							anim.SwitchToState("end");
					};
				}
			}
		}

		private bool OnClick(ComponentJobQueueData _data, bool _isSelf)
		{
			// Claims only when the click is on this object, and returns ClaimDrop's result.
			return _isSelf && _data.ClaimDrop(false);
		}
	}
}
