/*
 * Empty abstract base type for filters, used as the owner of filter data.
 */
namespace Mimenia.SDK.Entities
{
    public abstract class FilterBase
    {
    }
}
