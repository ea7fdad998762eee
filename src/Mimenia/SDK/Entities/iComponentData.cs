/*
 * Bound by Init to an entity and its component, then driven by per-frame and per-second updates,
 * view enable and disable, and state changes; saved and loaded as a JsonObject.
 */
namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// One entity's state of one component.
    /// </summary>
    public interface iComponentData : ISerializable<JsonObject>
    {
        iComponent GetOwner { get; }

        iComponentSettings GetSettings { get; }

        void Init(EntityBase _entity, iComponent _component);

        void Destroy();

        void UpdateFrame();

        void UpdateSecond(float _delta);

        void OnViewEnable(EntityView _viewObject);

        void OnViewDisable();

        void OnStateChanged(byte _stateIndex);

        string NameShort();
    }
}
