namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The entity's place on the map and what a tap on it does.
    /// </summary>
    public class ComponentMapObject : ComponentBase<ComponentMapObjectSettings, ComponentMapObjectData>
    {
        public override string NameShort()
        {
            return "MAP";
        }

        public override string NameFull()
        {
            return "Map Object";
        }
    }
}
