// Stand-in for the local-notification plugin's LocalNotification: keeps what was scheduled and cancelled, to be read back.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum NotificationExecuteMode
    {
        Inexact,
        Exact,
        ExactAndAllowWhileIdle
    }

    /// <summary>Stand-in only: one SendNotification call.</summary>
    public class Notification
    {
        public int Id;
        public long DelaySeconds;
        public string Message;
    }

    /// <summary>Stand-in only: every notification sent, in order.</summary>
    public static readonly List<Notification> Scheduled = new List<Notification>();

    /// <summary>Stand-in only: every id given to CancelNotification, in order.</summary>
    public static readonly List<int> Cancelled = new List<int>();

    public static void SendNotification(int id, long delay, string title, string message, Color bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        Scheduled.Add(new Notification
        {
            Id = id, DelaySeconds = delay, Message = message
        });
    }

    public static void CancelNotification(int id)
    {
        Cancelled.Add(id);
    }
}
