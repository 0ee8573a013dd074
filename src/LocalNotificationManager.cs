/*
 * Keeps a list of pending local notifications, stores it in PlayerPrefs as Base64 of the
 * serialized list, and hands the enabled ones to the native layer. Initialize loads the list,
 * cancels the listed ids and the three-day reminder natively, drops entries already due and saves.
 * Register replaces any entry with the same id and saves. PublishToNative schedules each enabled
 * entry that is still in the future, plus a freshly built three-day no-login reminder. The
 * single-player ids and the PvP id are gated by two flags set through SetSetting, both of which
 * start false.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using President.App;
using President.Models;

namespace President
{
    public class LocalNotificationManager : Singleton<LocalNotificationManager>
    {
        /// <summary>
        /// These values are cast to and from ILocalNotification.id. NO_LOGIN_THREE_DAYS,
        /// ALL_COIN_FULL and ALL_BUILDING_COMPLETE take 2, 3 and 4 implicitly, so reordering the
        /// members changes the ids in saved data.
        /// </summary>
        public enum NotificationType
        {
            TEST = 0,
            MULTI_FINISH = 1,
            NO_LOGIN_THREE_DAYS,
            ALL_COIN_FULL,
            ALL_BUILDING_COMPLETE,
        }
        private static readonly string SAVE_KEY = "RumbleNotifications";

        bool m_enableSingle;
        bool m_enablePvP;

        List<LocalNotificationEntry> m_notifications = new List<LocalNotificationEntry>();
        bool m_initialized;
        bool m_saving;

        /// <summary>
        /// Uses the game's TimeProvider time when a valid default provider exists, and otherwise
        /// falls back to the device's UTC clock.
        /// </summary>
        DateTime currentTime
        {
            get
            {
                if (TimeProvider.defaultProvider != null && TimeProvider.defaultProvider.isValid)
                {
                    return TimeProvider.time;
                }
                else
                {
                    return DateTime.UtcNow;
                }
            }
        }

        bool IsSingle(ILocalNotification n)
        {
            switch ((NotificationType)n.id)
            {
                case NotificationType.NO_LOGIN_THREE_DAYS:
                case NotificationType.ALL_COIN_FULL:
                case NotificationType.ALL_BUILDING_COMPLETE:
                    return true;
                default:
                    return false;
            }
        }
        bool IsPvP(ILocalNotification n)
        {
            if ((NotificationType)n.id == NotificationType.MULTI_FINISH)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Any id outside the two groups, such as TEST, is never published.
        /// </summary>
        bool EnabledNotification(ILocalNotification n)
        {
            if (IsSingle(n))
            {
                return m_enableSingle;
            }
            else if (IsPvP(n))
            {
                return m_enablePvP;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 初期化。初期化は起動後1度だけ行う。
        ///
        /// </summary>
        public void Initialize()
        {
            // The flag makes repeat calls do nothing, so the load, cancel, prune and save sequence
            // runs once.
            if (m_initialized == false)
            {
                Load();
                // Cancelling happens before pruning, so native notifications for entries that are
                // about to be dropped are cancelled as well.
                CancelAll();
                // This step prunes nothing while no valid TimeProvider exists, so expired entries
                // stay until a later prune.
                DeleteExpiredNotifications();
                RequestSave();
                m_initialized = true;
            }
        }

        public void SetSetting(bool enableSingle, bool enablePvP)
        {
            m_enableSingle = enableSingle;
            m_enablePvP = enablePvP;
        }

        /// <summary>
        /// m_saving blocks a second Save while one is flagged. Save has no yield before its end, so
        /// StartCoroutine runs it to completion inside this call and the flag is cleared again at
        /// once.
        /// </summary>
        void RequestSave()
        {
            if (m_saving == false)
            {
                m_saving = true;
                SingletonBehaviour<Main>.Instance.StartCoroutine(Save());
            }
        }
        IEnumerator Save()
        {
            Exception exception = null;
            string saveData = string.Empty;

            // Serialization errors are reported to ExceptionDebugger rather than thrown out of the
            // coroutine.
            try
            {
                byte[] data = Serializer.Serialize(m_notifications);
                saveData = Convert.ToBase64String(data);
            }
            catch (Exception e)
            {
                ExceptionDebugger.DetectUnsupportedException(e);
                exception = e;
            }
            if (exception == null)
            {
                PlayerPrefs.SetString(SAVE_KEY, saveData);
            }
            else
            {
                PlayerPrefs.SetString(SAVE_KEY, saveData);
            }

            m_saving = false;
            yield break;
        }
        void Load()
        {
            // An absent or empty stored value leaves the current list untouched.
            string saveData = PlayerPrefs.GetString(SAVE_KEY, string.Empty);

            if (!string.IsNullOrEmpty(saveData))
            {
                try
                {
                    byte[] data = Convert.FromBase64String(saveData);
                    m_notifications = Serializer.Deserialize<List<LocalNotificationEntry>>(data);
                }
                catch (Exception exception)
                {
                    ExceptionDebugger.DetectUnsupportedException(exception);
                    // Unreadable data is deleted so that the next launch does not hit the same
                    // failure again.
                    PlayerPrefs.DeleteKey(SAVE_KEY);
                    m_notifications = new List<LocalNotificationEntry>();
                }

                // A null list or null elements from deserialization are replaced or removed, so
                // later loops can read every entry without null checks.
                if (m_notifications == null)
                {
                    m_notifications = new List<LocalNotificationEntry>();
                }

                m_notifications.RemoveAll(x => x == null);
            }
        }

        public void Register(ILocalNotification notification)
        {
            if (notification == null)
            {
                return;
            }
            // Keeps at most one entry per id; for example, registering ALL_COIN_FULL twice keeps
            // only the later fire time.
            m_notifications.RemoveAll(x => x.id == notification.id);
            // The entry copies message and url at this moment, so the stored text stays in the
            // language that was current when it was registered.
            m_notifications.Add(new LocalNotificationEntry(notification));

            RequestSave();
        }

        public void PublishToNative()
        {
            // Prunes first so that entries already due are dropped from the list and not just
            // skipped.
            DeleteExpiredNotifications();
            string title = GameString.GetString(Message.Common_msg.LOCAL_NOTIFICATION_TITLE);
            foreach (var n in m_notifications)
            {
                if (!EnabledNotification(n))
                {
                    continue;
                }
                // The seconds are floored, so an entry due in 0.9 s gives 0 and is not scheduled;
                // only delays strictly greater than zero go to the native layer.
                var time = GetNotificationAfterSeconds(n, currentTime);
                if (time > 0)
                {
                    Native.Instance.makeLocalNotification(n.id, time, title, n.message, n.url);
                }
            }

            // The three-day reminder is never added to the list. It is rebuilt on each publish, so
            // its fire time is about 259200 seconds after this call and its message uses the
            // current language.
            var threeDays = new ThreeDaysNotification();
            if (!EnabledNotification(threeDays))
            {
                return;
            }
            Native.Instance.makeLocalNotification(
                threeDays.id,
                GetNotificationAfterSeconds(threeDays, DateTime.UtcNow),
                title,
                threeDays.message,
                threeDays.url);
            return;
        }

        public void CancelAll()
        {
            foreach (var n in m_notifications)
            {
                Native.Instance.cancelLocalNotification(n.id);
            }

            // Cancelled separately because PublishToNative schedules this id without adding it to
            // the list.
            Native.Instance.cancelLocalNotification((int)NotificationType.NO_LOGIN_THREE_DAYS);
        }


        void DeleteExpiredNotifications()
        {
            // TimeProvider.time is used only when the provider is valid, and otherwise the list is
            // left as it is.
            if (TimeProvider.defaultProvider == null || !TimeProvider.defaultProvider.isValid)
            {
                return;
            }
            m_notifications.RemoveAll(x =>
            {
                var time = GetNotificationAfterSeconds(x, TimeProvider.time);
                return time <= 0;
            });
        }
        int GetNotificationAfterSeconds(ILocalNotification notification, DateTime now)
        {
            // The gap is floored to whole seconds, so 90.7 s gives 90 and -0.3 s gives -1; past
            // dates always come out as zero or less.
            return Mathf.FloorToInt((float)(notification.invokeDate - now).TotalSeconds);
        }
    }

    /// <summary>
    /// 通知保存用データ
    /// </summary>
    class LocalNotificationEntry : ILocalNotification
    {
        [SerializableField("id"), Optional]
        int m_id;
        [SerializableField("invokeDate"), Optional]
        DateTime m_invokeDate;
        [SerializableField("msg"), Optional]
        string m_message;
        [SerializableField("url"), Optional]
        string m_url;

        public LocalNotificationEntry() { }

        /// <summary>
        /// The fire time is TimeProvider.time plus after seconds.
        /// </summary>
        public LocalNotificationEntry(int id, int after, string message, string url)
            : this()
        {
            m_id = id;
            m_invokeDate = TimeProvider.time.AddSeconds(after);
            m_message = message;
            m_url = url;
        }

        /// <summary>
        /// Reads each value once, so values that are computed on each read, such as
        /// ThreeDaysNotification.invokeDate, are frozen when the entry is built.
        /// </summary>
        public LocalNotificationEntry(ILocalNotification n)
        {
            m_id = n.id;
            m_invokeDate = n.invokeDate;
            m_message = n.message;
            m_url = n.url;
        }

        public int id
        {
            get { return m_id; }
        }
        public DateTime invokeDate
        {
            get { return m_invokeDate; }
        }
        public string message
        {
            get { return m_message; }
        }
        public string url
        {
            get { return m_url; }
        }
    }

    public class ThreeDaysNotification : ILocalNotification
    {
        public ThreeDaysNotification()
        {
        }

        public int id
        {
            get
            {
                return (int)LocalNotificationManager.NotificationType.NO_LOGIN_THREE_DAYS;
            }
        }

        public DateTime invokeDate
        {
            // Computed again on each read from the device's UTC clock, not from TimeProvider.
            get { return DateTime.UtcNow.AddDays(3); }
        }

        public string message
        {
            get
            {
                return GameString.GetString(Message.Common_msg.LOCAL_NOTIFICATION_NO_LOGIN_MESSAGE);
            }
        }

        public string url
        {
            get
            {
                return "coloplpresident://president.brarovik.example/threedays";
            }
        }
    }

    public class CoinFullNotification : ILocalNotification
    {
        /// <summary>
        /// The fire time is the latest moment any coin building fills, which is collectedAt plus
        /// GetIncreaseTime. A moment within the next hour is pushed to exactly one hour from now,
        /// so a fill due in 20 minutes notifies in 60. A moment already past is kept as it is, and
        /// with no buildings the time stays DateTime.MinValue, both of which the manager treats as
        /// expired.
        /// </summary>
        public CoinFullNotification(Buildings buildings)
        {
            var latest = DateTime.MinValue;
            foreach (var b in buildings.coinBuildings.GetAll())
            {
                var invokeTime = b.collectedAt + b.GetIncreaseTime();
                if(latest < invokeTime)
                {
                    latest = invokeTime;
                }
            }
            var minus = TimeProvider.time + TimeSpan.FromHours(1);
            if (TimeProvider.time <= latest && latest < minus)
            {
                latest = minus;
            }

            invokeDate = latest;
        }
        public int id
        {
            get
            {
                return (int)LocalNotificationManager.NotificationType.ALL_COIN_FULL;
            }
        }

        public DateTime invokeDate { get; private set; }

        public string message
        {
            get
            {
                return GameString.GetString(Message.Common_msg.LOCAL_NOTIFICATION_FULL_COIN_MESSAGE);
            }
        }

        public string url
        {
            get
            {
                return "coloplpresident://president.brarovik.example/coinfull";
            }
        }
    }
    public class AllBuildingCompleteNotification : ILocalNotification
    {
        /// <summary>
        /// The fire time is now plus the longest remaining time among unfinished buildings, which
        /// use their build time, and completed buildings awaiting promotion, which use their
        /// promotion time. Other buildings are skipped. For example, remaining times of 5 minutes
        /// and 2 hours give a notification in 2 hours.
        /// </summary>
        public AllBuildingCompleteNotification(Buildings buildings)
        {
            // Starting at zero means that with no pending work, or with only negative remaining
            // times, the notification is due now and the manager drops it as expired.
            var time = TimeSpan.Zero;
             var remaining = TimeSpan.MinValue;
            foreach (var b in buildings.incompleteBuildings.GetAll().Concat(buildings.promotingBuildings.GetAll()))
            {
                if (!b.completed)
                {
                    remaining = b.buildingTimeRemainings;
                }
                else if (b.toBePromoted)
                {
                    remaining = b.promotion.GetRemainingTime(b);
                }
                else
                {
                    continue;
                }
                
                if(time < remaining)
                {
                    time = remaining;
                }
               
            }

            invokeDate = TimeProvider.time + time;
        }
        public int id
        {
            get
            {
                return (int)LocalNotificationManager.NotificationType.ALL_BUILDING_COMPLETE;
            }
        }

        public DateTime invokeDate { get; private set; }

        public string message
        {
            get
            {
                return GameString.GetString(Message.Common_msg.LOCAL_NOTIFICATION_ALL_BUILDING_COMPLETE_MESSAGE);
            }
        }

        public string url
        {
            get
            {
                return "coloplpresident://president.brarovik.example/buildingcomplete";
            }
        }
    }
}
