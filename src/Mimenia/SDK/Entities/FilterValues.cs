namespace Mimenia.SDK.Entities
{
    public class FilterValues : Filter<FilterValuesGlobalData, FilterValuesLocalData>
    {
    }
}
