namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A collectable with no behaviour beyond EntityCollectable: its lives and required item come
    /// from its values filter.
    /// </summary>
    public class EntityAntique : EntityCollectable
    {
    }
}
