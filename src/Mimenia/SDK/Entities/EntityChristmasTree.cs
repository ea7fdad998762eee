/*
 * While it exists, the tree listens to the player's item updates and raises OnRequrementsUpdated
 * whenever the joy item changes, so listeners can redraw progress against JoyNeeded.
 */
using System;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The festive tree that grows with the player's joy: it needs JoyNeeded of the joy item.
    /// </summary>
    public class EntityChristmasTree : EntityBase
    {
        [SerializeField]
        private int joyItemId;
        [SerializeField]
        private int joyNeeded = 100;

        public int JoyNeeded
        {
            get { return joyNeeded; }
        }

        public event Action OnRequrementsUpdated;
        public event Action<bool> OnThisEntityDestroy;

        protected override void Init()
        {
            base.Init();
            // The subscription here pairs with the removal in Destroy; without that removal the
            // player's event would keep the tree reachable and keep calling it.
            Player.Items.ItemsUpdatedEvent += ItemsUpdated;
        }

        private void ItemsUpdated(int _id, int _count, StatisticTag _tag)
        {
            if (_id == joyItemId)
                OnRequrementsUpdated?.Invoke();
        }

        public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
        {
            Player.Items.ItemsUpdatedEvent -= ItemsUpdated;
            base.Destroy(_isClearing, _removeViewObject);
            // Raised after the base destroy and passes on the _isClearing flag.
            OnThisEntityDestroy?.Invoke(_isClearing);
        }
    }
}
