namespace Mimenia.SDK.Entities
{
    public abstract class Filter<TGlobal, TLocal> : FilterBase
        where TGlobal : FilterGlobalData
        where TLocal : FilterLocalData
    {
        /// <summary>
        /// The entity's own values of this filter, or null.
        /// </summary>
        public static TLocal GetLocals(EntityData data)
        {
            var settings = data.GetSettings<ComponentFilterSettings>();
            return settings == null ? null : settings.GetValue<TLocal>();
        }
    }
}
