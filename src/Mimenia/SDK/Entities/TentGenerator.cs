using System;
using System.Collections;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Construction tent shown on the builder view while a building is repaired; it opens on the
    /// entity's final click and hands back to the entity's Build.
    /// </summary>
    public class TentGenerator : MonoBehaviour, IEntityView
    {
        /// <summary>
        /// An entity that can stand under the tent.
        /// </summary>
        public interface ITent
        {
            event Action OnFinalClick;
            void Build();
        }

        [SerializeField]
        protected Transform tentNode;
        [SerializeField]
        protected GameObject ribbon;

        public float OpenTime = 1f;

        private ITent owner;
        private Vector3 size = Vector3.one;

        public Vector3 Size
        {
            get { return size; }
            set
            {
                size = value;
                if (tentNode != null) tentNode.localScale = value;
            }
        }

        public bool RibbonVisible
        {
            get { return ribbon != null && ribbon.activeSelf; }
            set { if (ribbon != null) ribbon.SetActive(value); }
        }

        public void Init(EntityBase _base, EntityData _data)
        {
            owner = _base as ITent;
            if (owner != null) owner.OnFinalClick += Open;
        }

        void OnDestroy()
        {
            if (owner != null) owner.OnFinalClick -= Open;
        }

        void Open()
        {
            RibbonVisible = false;
            StartCoroutine(Opening(owner));
        }

        IEnumerator Opening(ITent _owner)
        {
            yield return new WaitForSeconds(OpenTime);
            _owner.Build();
        }
    }
}
