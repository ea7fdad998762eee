/*
 * Fetches a typed entry by key from an entity's filter locals, or null when the entity has none.
 */
namespace Mimenia.SDK.Entities
{
    public class FilterValues : Filter<FilterValuesGlobalData, FilterValuesLocalData>
    {
        public static T GetValue<T>(EntityData _data, string _key) where T : DatabaseEntry
        {
            var locals = GetLocals(_data);
            return locals == null ? null : locals.GetValue<T>(_key);
        }
    }
}
