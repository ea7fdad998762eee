namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A part of an entity's view that sets itself up from the entity when the view is made.
    /// </summary>
    public interface IEntityView
    {
        void Init(EntityBase _base, EntityData _data);
    }
}
