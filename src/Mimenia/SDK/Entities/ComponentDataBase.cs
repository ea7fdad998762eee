/*
 * Base for a component's per-entity runtime data, linking the entity, the owning component and
 * that component's settings. Init fills these three, subscribes to the owner and then calls
 * OnInit; Destroy calls OnDestroy and then unsubscribes. Enabling a view stores it and adds to it
 * every Unity component that is demanded by RequireComponent attributes on the concrete type and
 * missing under the entity's view object. The other hooks are empty or return null, for subclasses
 * to fill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    [System.Serializable]
    public class ComponentDataBase<TComponent, TSettings> : iComponentData, ISerializable<JsonObject>
        where TComponent : iComponent
        where TSettings : ComponentSettingsBase
    {
        #region Инфа

        [SerializeField]
        private EntityBase entity;

        [SerializeField]
        private TComponent owner;

        [SerializeField]
        private TSettings settings;

        public EntityBase Entity { get { return entity; } }
        public TComponent Owner { get { return owner; } }

        public iComponent GetOwner { get { return owner; } }

        public TSettings Settings { get { return settings; } }

        public iComponentSettings GetSettings { get { return settings; } }

        protected EntityView View;


        #endregion

        /// <summary>
        /// Filled lazily by ApplyComponents; because it is static in a generic class, C# keeps one
        /// copy per closed constructed type.
        /// </summary>
        private static List<Type> RequiredComponents = null;

        public void Init(EntityBase _entity, iComponent _component)
        {
            entity = _entity;
            owner = (TComponent)_component;
            // The settings come from the entity's data, keyed by the component, and the direct
            // cast throws on a non-null value that is not a TSettings.
            settings = (TSettings)_entity.EntityData.GetSettings(_component);

            Owner.Subscribe(this);

            OnInit();
        }

        public void Destroy()
        {
            OnDestroy();
            Owner.Unsubscribe(this);
        }

        private List<Type> GetRequirements()
        {
            Type ownType = GetType();
            RequireComponent[] attributes = Extensions.GetCustomAttributes<RequireComponent>(ownType, true);
            List<Type> requirements = new List<Type>();
            foreach (RequireComponent attribute in attributes)
            {
                // Each attribute holds up to three types; unused slots are null and skipped, and
                // duplicates across attributes are kept.
                Type[] types = { attribute.m_Type0, attribute.m_Type1, attribute.m_Type2 };
                foreach (Type type in types)
                {
                    if (type != null)
                        requirements.Add(type);
                }
            }
            return requirements;
        }

        private void ApplyComponents()
        {
            if (RequiredComponents == null)
                RequiredComponents = GetRequirements();

            foreach (Type type in RequiredComponents)
            {
                // The search covers the whole entity view object, including inactive children, but
                // a missing type is added to View's own game object, so View must already be set.
                Component[] found = Entity.ViewObject.GetComponentsInChildren(type, true);
                if (found.Length == 0)
                    View.gameObject.AddComponent(type);
            }
        }

        public TComp GetComponent<TComp>() where TComp : class
        {
            if (View == null)
                return null;
            return View.gameObject.GetComponentInChildren<TComp>(true);
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void UpdateFrame()
        {
        }

        public virtual void UpdateSecond(float _delta)
        {
        }

        /// <summary>
        /// Subclasses that override this must call the base; otherwise View stays null,
        /// GetComponent returns null and required components are never added.
        /// </summary>
        public virtual void OnViewEnable(EntityView _viewObject)
        {
            View = _viewObject;
            ApplyComponents();
        }

        public virtual void OnViewDisable()
        {
            View = null;
        }

        public virtual void OnEditorGUI()
        {
        }

        public virtual void OnStateChanged(byte _stateIndex)
        {
        }

        public virtual JsonObject Serialize()
        {
            return null;
        }

        public virtual void Deserialize(JsonObject _data)
        {
        }

        public string NameShort()
        {
            return Owner.NameShort();
        }
    }
}
