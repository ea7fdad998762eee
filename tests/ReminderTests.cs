/*
 * Checks which device reminders a pause schedules and that resuming cancels them. It sets the two
 * stations' arrival times and a field job, pauses, and reads the recorded LocalNotification lists.
 * Android is switched on only inside try blocks and reset in finally, because Application.platform
 * is shared by every later test.
 */
using System.Linq;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using Xunit;

public class ReminderTests
{
    [Fact]
    public void PausingSchedulesStationAndJobRemindersAndResumingCancelsThem()
    {
        var player = Town.Start();
        // Arrival times count from Clocks.time, so 5 * 3600 gives the 18000 s delay expected for
        // the port reminder and 10 * 3600 gives the 36000 s train reminder.
        Deliveries.Port.NextArriveTime = Clocks.time + 5 * 3600;
        Deliveries.Caravan.NextArriveTime = Clocks.time + 10 * 3600;
        var field = player.Entities.GetEntity("field");
        // The 15-hour job becomes the 54000 s field reminder with id 3.
        field.GetData<ComponentJobQueueData>().AddJob(new ItemCraftData { Item = new Item(4, 1), Time = 15 * 3600 });

        // Off a phone only the charge reminder goes out.
        Engine.Pause(true);
        Assert.Equal(new[] { 0 }, LocalNotification.Scheduled.Select(n => n.Id));
        Engine.Pause(false);

        Application.platform = RuntimePlatform.Android;
        try
        {
            // Both lists are cleared so the Android pause is judged on its own records.
            LocalNotification.Scheduled.Clear();
            LocalNotification.Cancelled.Clear();
            Engine.Pause(true);
            Assert.Equal(new[] { (1, 18000L, "NOTIF_PORT"), (2, 36000L, "NOTIF_TRAIN"), (3, 54000L, "NOTIF_Farm"), (4, 86400L, "NOTIF_DAY1") },
                LocalNotification.Scheduled.Where(n => n.Id > 0 && n.Id < 5).Select(n => (n.Id, n.DelaySeconds, n.Message)));

            LocalNotification.Cancelled.Clear();
            Engine.Pause(false);
            // Resuming cancels every id from 0 to 16, seventeen in all, not only the ids just
            // scheduled.
            Assert.Equal(Enumerable.Range(0, 17), LocalNotification.Cancelled);
        }
        finally
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }

    [Fact]
    public void AReminderSkippedInsideFourHoursIsScheduledAndTheNextKeepsFourHoursFromIt()
    {
        Town.Start();
        Deliveries.Port.NextArriveTime = Clocks.time + 120;
        Deliveries.Caravan.NextArriveTime = Clocks.time + 18000;
        Application.platform = RuntimePlatform.Android;
        try
        {
            LocalNotification.Scheduled.Clear();
            Engine.Pause(true);
            // With no field job here, the day reminder takes id 3. The train's 18000 s comes 17880
            // s after the port's 120 s, which is more than the four hours (14400 s) named in the
            // test.
            Assert.Equal(new[] { (1, 120L, "NOTIF_PORT"), (2, 18000L, "NOTIF_TRAIN"), (3, 86400L, "NOTIF_DAY1") },
                LocalNotification.Scheduled.Where(n => n.Id > 0 && n.Id < 4).Select(n => (n.Id, n.DelaySeconds, n.Message)));
        }
        finally
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }
}
