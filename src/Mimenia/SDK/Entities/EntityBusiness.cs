namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// An entity on the map that works with its map object and animator.
    /// </summary>
    public class EntityBusiness : EntityBase
    {
        protected ComponentMapObjectData map;
        protected ComponentAnimatorData anim;

        protected override void Init()
        {
            base.Init();
            map = GetData<ComponentMapObjectData>();
            anim = GetData<ComponentAnimatorData>();
        }
    }
}
