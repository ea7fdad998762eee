using UnityEngine;
using Mimenia.SDK.Tools;
using System;
using Mimenia.SDK;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK.Entities;

namespace Mimenia.SDK.Plugins
{
    public class PushNotifications : MonoBehaviour
    {
        public static int nextSec = 0;
        uint keylessCounter;
        int minNextTime = 4 * 60 * 60;

        readonly Dictionary<string, TimeState> states = new Dictionary<string, TimeState>();

        /// <summary>
        /// Rebuilds every reminder from scratch: cancels the old ones, gathers candidate times per
        /// key into states, then schedules a thinned-out subset sorted by time.
        /// </summary>
        void GenPushes()
        {
            clearLocalNotifications();

            //зарядка
            ChargeNotification.SendParams(3600, Language.Get("power_up_title"), Language.Get("power_up_text"), Language.Get("power_up_sticker"));

            // The charge reminder is sent directly and never enters states; clearing here drops
            // candidates left from the previous pause.
            states.Clear();

            long clock = Clocks.time;
            List<EntityBase> entities = Player.Current.Entities.GetEntities();
            foreach (EntityBase entity in entities)
            {
                //пуши у сущностей
                ISender sender = entity as ISender;
                if (sender != null)
                {
                    Message msg = sender.PushMessage();
                    if (msg != null)
                        NotificationPush(msg.Key, msg.TimeLeft, msg.MessageTag, msg.MessageTagArguments);

                    // An entity that is an ISender is handled only through its own message, even
                    // when it returns null; its job queue is never checked.
                    continue;
                }

                //пуши у джоб сущности
                ComponentJobQueueData queue = entity.GetData<ComponentJobQueueData>();
                if (queue == null || !queue.GotJob())
                    continue;

                EntityJob job = queue.GetCurrentJob();
                // Entities without a category have no key or tag to build from, so their jobs give
                // no reminder.
                if (entity.EntityData.Category == EntityCategory.None)
                {
                    continue;
                }
                string cat = entity.EntityData.Category.ToString();
                // Keyed by category, so several entities of one category collapse into a single
                // entry that keeps the latest ending time.
                NotificationPush(cat, job.endingTime - clock, "NOTIF_" + cat);
            }

            //пуши на дни - если не нахватало зарядки
            for (int i = 1; i < 14; i++)
                NotificationPush(i * 24 * 60 * 60, "NOTIF_DAY" + i);


            DateTime now = DateTime.Now;
            List<TimeState> listStates = states.Values.ToList();
            listStates.Sort(CompByTime);
            states.Clear();
            // Keys are only needed while gathering; the counter restarts so the next pass numbers
            // from zero again.
            keylessCounter = 0;
            // Notification ids start at 1; the count is kept so clearLocalNotifications cancels
            // every id scheduled, also after a restart.
            int ntIndex = 1;
            long lastNtTime = 0;

            //расставляет свободные интервалы, а то, если все в кучку ставить, то все на одно время встанет
            TimeState prev = null;
            foreach (TimeState state in listStates)
            {
                // Only before anything has been scheduled: if the current state jumps more than
                // minNextTime past the last skipped one, that skipped state is scheduled first, and
                // the current state then keeps minNextTime from it.
                if (lastNtTime == 0 && prev != null && state.TimeTillEvent - lastNtTime > minNextTime)
                {
                    if (SetNotif(prev, ntIndex))
                    {
                        lastNtTime = prev.TimeTillEvent;
                        ntIndex++;
                    }
                }

                // Keeps at least minNextTime (4 hours, 14400 s) between scheduled reminders. For
                // example, states at 3600, 10000 and 20000 s give only 10000: 20000 passes the first
                // 4 hours, so the skipped 10000 is scheduled, and 20000 falls within 4 hours of it.
                if (state.TimeTillEvent - lastNtTime > minNextTime)
                {
                    if (SetNotif(state, ntIndex))
                    {
                        lastNtTime = state.TimeTillEvent;
                        ntIndex++;
                    }
                }
                else
                {
                    prev = state;
                }
            }
            PlayerPrefs.SetInt("notif_count", ntIndex);
        }

        //этот пуш перезапишется только если новый будет свежее
        bool NotificationPush(string _key, long _timeTillEvent, string _messageTag, params string[] _tagValues)
        {
            TimeState time;
            if (states.TryGetValue(_key, out time))
            {
                if (_timeTillEvent > time.TimeTillEvent)
                {
                    time.TimeTillEvent = _timeTillEvent;
                    time.Message = Language.Get(_messageTag, _tagValues);
                    return true;
                }
                return false;
            }

            states.Add(_key, new TimeState(Language.Get(_messageTag, _tagValues), _timeTillEvent));
            return true;
        }

        void NotificationPush(long _timeTillEvent, string _messageTag, params string[] _tagValues)
        {
            // States.Add throws on a duplicate key; the counter keeps these keys unique until it
            // is reset.
            states.Add((keylessCounter++).ToString(), new TimeState(Language.Get(_messageTag, _tagValues), _timeTillEvent));
        }

        bool SetNotif(TimeState _notif, int _pId)
        {
            scheduleLocalNotification(_notif.Message, _notif.TimeTillEvent, _pId);
            return true;
        }

        public static int CompByTime(TimeState x, TimeState y)
        {
            // The sign of the long difference avoids the int overflow a direct cast could cause.
            return Math.Sign(x.TimeTillEvent - y.TimeTillEvent);
        }

        public class Message
        {
            public string Key;
            public long TimeLeft;
            public string MessageTag;
            public string[] MessageTagArguments;

            public Message(string _key, long _secondsTillEvent, string _tag, params string[] _tagArguments)
            {
                Key = _key;
                TimeLeft = _secondsTillEvent;
                MessageTag = _tag;
                MessageTagArguments = _tagArguments;
            }
        }

        public class TimeState
        {
            public long TimeTillEvent;
            public string Message;

            public TimeState(string _message, long _timeTillEvent)
            {
                Message = _message;
                TimeTillEvent = _timeTillEvent;
            }
        }

        public interface ISender
        {
            Message PushMessage();
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// Actions
        /// </summary>

        void OnApplicationPause(bool _paused)
        {
            // False means the app has come back to the foreground: pending reminders are dropped
            // so they do not fire while the game is open.
            if (!_paused) // цикл паузы. Мы свернули окно, оно перестало быть на паузе.
            {
                clearLocalNotifications();
            }
            else // В этом случае, соответственно, ставим локальные уведомления
            {
                GenPushes();
            }
        }

        // если мобильный телефон свернется или на время будет вызван, то пауза скриптуется и при этом локалки запустятся.
        void Start()
        {
            // Treats startup as a resume so reminders left from the last session are cancelled.
            OnApplicationPause(false);
        }

        public void clearLocalNotifications()
        {
            for (int i = 0; i < PlayerPrefs.GetInt("notif_count", 10); i++)
                LocalNotification.CancelNotification(i);
        }

        public void scheduleLocalNotification(string message, long seconds, int ID)
        {
            // On every other platform scheduling does nothing, though cancelling still runs.
            if (Application.platform != RuntimePlatform.Android)
                return;
            LocalNotification.SendNotification( ID, seconds,
                Config.CurrentBundle.name, message, Color.gray,
                true, true, true, null, LocalNotification.NotificationExecuteMode.ExactAndAllowWhileIdle);
        }
    }
}
