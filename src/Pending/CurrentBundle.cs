// Placeholder until issue 8's Config lands: PushNotifications names CurrentBundle.name.
// Delete this file when src/Mimenia/SDK/Config/CurrentBundle.cs comes in.
namespace Mimenia.SDK.Config
{
    public static class CurrentBundle
    {
        public static string name = "Town";
    }
}
