namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A spot on the shore where the port's sailors come ashore when the ship returns.
    /// </summary>
    public class EntityPirateZone : EntityStatic
    {
    }
}
