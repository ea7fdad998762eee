/*
 * Kinds of entity job; None is 0 and is the default.
 */
namespace Mimenia.SDK.Entities
{
    public enum EntityJobCategory
    {
        None,
        Craft,
        Farm,
        Animal
    }
}
