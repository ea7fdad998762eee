namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// An entity that stays where it stands; Map is its map object.
    /// </summary>
    public class EntityStatic : EntityBase
    {
        protected ComponentMapObjectData Map { get; private set; }

        protected override void Init()
        {
            base.Init();
            Map = GetData<ComponentMapObjectData>();
        }

        public T GetSettings<T>() where T : ComponentSettingsBase
        {
            return EntityData.GetSettings<T>();
        }
    }
}
