namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Reads the named assets of an entity's value filter.
    /// </summary>
    public static class _FilterValuesHelper
    {
        public static T GetValue<T>(EntityData _data, string _key, T _default) where T : UnityEngine.Object
        {
            var locals = FilterValues.GetLocals(_data);
            var value = locals == null ? null : locals.Objects.Find(t => t.Key == _key);
            return value != null ? (T) value.Object : _default;
        }
    }
}
