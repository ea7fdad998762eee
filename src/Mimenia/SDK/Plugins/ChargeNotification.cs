using UnityEngine;

namespace Mimenia.SDK.Plugins
{
    /// <summary>
    /// The charging reminder: a local notification shown while the phone charges, under id 0, which the
    /// other reminders leave free and a resume cancels with them.
    /// </summary>
    public static class ChargeNotification
    {
        public const int Id = 0;

        public static void SendParams(int _seconds, string _title, string _text, string _sticker)
        {
            LocalNotification.CancelNotification(Id);
            LocalNotification.SendNotification(Id, _seconds, _title, _text, Color.white, true, false, false, _sticker,
                LocalNotification.NotificationExecuteMode.Inexact);
        }
    }
}
