/*
 * Settings type for the animator component; it adds nothing to the base settings.
 */
namespace Mimenia.SDK.Entities
{
    public class ComponentAnimatorSettings : ComponentSettingsBase
    {
    }
}
