using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A thing in the town. The entity holds the state and its components' data; its view is a
    /// GameObject made from EntityData.prefab while the entity is shown.
    /// </summary>
    public abstract class EntityBase
    {
        public static event Action<EntityBase> OnEntityCreate;
        public static event Action<EntityBase, bool> OnEntityDestroy;
        public static event Action<EntityView, bool> OnEntityVisibility;

        #region Fields

        private EntityData entityData;
        private EntitiesController controller;
        private readonly List<iComponentData> data = new List<iComponentData>();
        private EntityView view;
        private Vector3 position;
        private EntityState state;

        public int ID { get; private set; }

        public bool IsTemporary { get; set; }

        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// The entity that holds this one, as a pen holds its animals.
        /// </summary>
        public EntityBase Parent { get; set; }

        /// <summary>
        /// The entry the entity was made from, whatever EntityData reports.
        /// </summary>
        public EntityData EntityDataActual
        {
            get { return entityData; }
        }

        public virtual EntityData EntityData
        {
            get { return entityData; }
        }

        public EntitiesController Controller
        {
            get { return controller; }
        }

        public Player Player
        {
            get { return controller.Player; }
        }

        #endregion

        #region Create

        public static EntityBase Create(EntityData _data, Vector3 _position)
        {
            return Create(_data, _position, null, null);
        }

        /// <summary>
        /// Makes the entity of _data's behaviour, its components' data and its view, and loads
        /// _save over it when given, before Init. Start runs now, or after the whole town while it loads.
        /// </summary>
        public static EntityBase Create(EntityData _data, Vector3 _position, JsonObject _save, EntitiesController _controller)
        {
            var entity = (EntityBase) Activator.CreateInstance(_data.GetBehaviour(), true);
            if (_data.Values.ValueKind == JsonValueKind.Object)
                Database.Fill(entity, _data.Values);
            entity.entityData = _data;
            entity.controller = _controller ?? Player.Current.Entities;
            entity.position = _save != null ? ReadPosition(_save, _position) : _position;
            entity.ID = _save != null ? _save.Get("id", 0) : entity.controller.NextId();
            entity.controller.Add(entity);
            foreach (var component in _data.GetComponents())
            {
                var componentData = component.CreateData();
                entity.data.Add(componentData);
                componentData.Init(entity, component);
            }
            if (_save != null)
                entity.Deserialize(_save);
            entity.Init();
            if (OnEntityCreate != null)
                OnEntityCreate(entity);
            entity.ViewObjectCreate();
            if (!entity.controller.Loading)
                entity.Start();
            return entity;
        }

        protected virtual void Init()
        {
        }

        public virtual void Start()
        {
        }

        /// <summary>
        /// Removes the entity from the town; with _removeViewObject false the view is left to the
        /// caller.
        /// </summary>
        public virtual void Destroy(bool _isClearing = false, bool _removeViewObject = true)
        {
            if (IsDestroyed)
                return;
            IsDestroyed = true;
            if (_removeViewObject)
                ViewObjectDestroy();
            foreach (var componentData in data)
                componentData.Destroy();
            controller.Remove(this);
            if (OnEntityDestroy != null)
                OnEntityDestroy(this, _isClearing);
        }

        #endregion

        #region Components

        public T GetData<T>() where T : class
        {
            foreach (var componentData in data)
            {
                var found = componentData as T;
                if (found != null)
                    return found;
            }
            return null;
        }

        internal void Update(float _delta, bool _second)
        {
            foreach (var componentData in data.ToArray())
            {
                var updates = componentData.GetOwner.Updates;
                if ((updates & UpdateEvent.PerFrame) != 0)
                    componentData.UpdateFrame();
                if (_second && (updates & UpdateEvent.PerSecond) != 0)
                    componentData.UpdateSecond(1f);
            }
        }

        public EntityState CurrentEntityState
        {
            get { return state; }
            set
            {
                state = OnStateChanged(value);
                foreach (var componentData in data)
                    componentData.OnStateChanged((byte) state);
            }
        }

        protected virtual EntityState OnStateChanged(EntityState _newState)
        {
            return _newState;
        }

        #endregion

        #region View

        /// <summary>
        /// Setting null takes the view down.
        /// </summary>
        public EntityView ViewObject
        {
            get { return view; }
            set
            {
                if (value == null)
                    ViewObjectDestroy();
            }
        }

        /// <summary>
        /// Where bubbles over the building are shown: its view.
        /// </summary>
        public Transform BubbleNode
        {
            get { return ViewObjectTransform; }
        }

        public GameObject ViewGameObject
        {
            get { return view == null ? null : view.gameObject; }
        }

        public Transform ViewObjectTransform
        {
            get { return view == null ? null : view.transform; }
        }

        public Vector3 ViewObjectPosition
        {
            get { return position; }
            set
            {
                position = value;
                if (view != null)
                    view.transform.position = value;
            }
        }

        /// <summary>
        /// Setting it moves the view, or the entity's place while it has none.
        /// </summary>
        public Vector3 ViewObjectWorldPosition
        {
            get { return view == null ? position : view.transform.position; }
            set
            {
                if (view == null)
                    position = value;
                else
                    view.transform.position = value;
            }
        }

        public T GetViewComponentInChildren<T>()
        {
            return view == null ? default(T) : view.GetComponentInChildren<T>(true);
        }

        public T GetViewComponent<T>()
        {
            return view == null ? default(T) : view.GetComponent<T>();
        }

        protected virtual GameObject ViewObjectInstantiate(EntityData _entity)
        {
            return _entity.prefab != null ? Object.Instantiate(_entity.prefab) : new GameObject(_entity.name);
        }

        public void ViewObjectCreate()
        {
            if (view != null)
                return;
            var viewObject = ViewObjectInstantiate(EntityData);
            if (viewObject == null)
                return;
            viewObject.name = EntityData.name + " #" + ID;
            ViewObjectAttach(viewObject, EntityData);
        }

        /// <summary>
        /// Shows the entity with the look of _look, in place of the view it has.
        /// </summary>
        public EntityView ViewObjectCreate(EntityData _look)
        {
            ViewObjectDestroy();
            ViewObjectAttach(ViewObjectInstantiate(_look), _look);
            return view;
        }

        private void ViewObjectAttach(GameObject _viewObject, EntityData _look)
        {
            _viewObject.transform.position = position;
            view = _viewObject.GetComponent<EntityView>();
            if (view == null)
                view = _viewObject.AddComponent<EntityView>();
            view.Entity = this;
            foreach (var part in _viewObject.GetComponentsInChildren<IEntityView>(true))
                part.Init(this, _look);
            OnViewEnable();
            if (OnEntityVisibility != null)
                OnEntityVisibility(view, true);
        }

        public void ViewObjectDestroy()
        {
            if (view == null)
                return;
            OnViewDisable();
            if (OnEntityVisibility != null)
                OnEntityVisibility(view, false);
            view.Entity = null;
            Object.Destroy(view.gameObject);
            view = null;
        }

        protected virtual void OnViewEnable()
        {
            foreach (var componentData in data)
                componentData.OnViewEnable(view);
        }

        protected virtual void OnViewDisable()
        {
            foreach (var componentData in data)
                componentData.OnViewDisable();
        }

        #endregion

        #region Save

        /// <summary>
        /// The kind, id, position and each component's data under its short name; "pos" and "comp"
        /// leave "p" and "c" to the behaviours (the trader keeps its slots and contract there).
        /// </summary>
        public virtual JsonObject Serialize()
        {
            var components = new JsonObject();
            foreach (var componentData in data)
            {
                var saved = componentData.Serialize();
                if (saved != null)
                    components[componentData.NameShort()] = saved;
            }
            return new JsonObject
            {
                { "e", entityData.id },
                { "id", ID },
                { "pos", new JsonArray { position.x, position.y, position.z } },
                { "comp", components }
            };
        }

        /// <summary>
        /// Runs once the whole town is loaded, so the entity can find the others it names.
        /// </summary>
        public virtual void AfterDeserialize(JsonObject _data)
        {
        }

        public virtual void Deserialize(JsonObject _data)
        {
            ViewObjectPosition = ReadPosition(_data, position);
            var components = _data.Get<JsonObject>("comp");
            if (components == null)
                return;
            foreach (var componentData in data)
            {
                var saved = components.Get<JsonObject>(componentData.NameShort());
                if (saved != null)
                    componentData.Deserialize(saved);
            }
        }

        private static Vector3 ReadPosition(JsonObject _data, Vector3 _default)
        {
            var p = _data.Get<JsonArray>("pos");
            return p == null ? _default : new Vector3(Convert.ToSingle(p[0]), Convert.ToSingle(p[1]), Convert.ToSingle(p[2]));
        }

        #endregion
    }
}
