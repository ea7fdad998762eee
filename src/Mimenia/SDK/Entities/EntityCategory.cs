/*
 * Entity categories; None is 0 and each later value follows in declared order.
 */
namespace Mimenia.SDK.Entities
{
    public enum EntityCategory
    {
        None,
        Farm,
        Garbage,
        Clicker,
        Plant,
        Factory,
        House,
        Crafter,
        Administration,
        Animal,
        Yard,
        Road,
        Decor
    }
}
