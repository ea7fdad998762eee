/*
 * Empty marker interface for settings, returned by iComponentData.GetSettings.
 */
namespace Mimenia.SDK.Entities
{
    public interface iComponentSettings
    {
    }
}
