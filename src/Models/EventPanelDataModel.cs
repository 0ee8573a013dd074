/*
 * Holds a player's event panel state: the panels, their timing settings, the last update time and
 * a list of times, all marked optional for serialization. Both constructors create empty lists and
 * use DateTime.MinValue as the time, so a freshly built model has no null fields. The getters
 * expose the stored lists directly, so callers can modify them in place.
 */
using System;
using System.Collections.Generic;

namespace President.Models
{
    public class EventPanelDataModel
    {
        public EventPanelDataModel()
        {
            m_eventPanels = new List<EventPanel>();
            m_eventPanelSettings = new List<EventPanelSetting>();
            // DateTime.MinValue is the starting last-update time before any value is set.
            m_lastEventPanelTime = DateTime.MinValue;
            m_supplyStorageTimeList = new List<DateTime>();
        }

        public EventPanelDataModel(List<EventPanel> eventPanels)
        {
            // The given list is stored as-is, not copied, so later changes by the caller show up
            // here; a null argument would leave eventPanels null.
            m_eventPanels = eventPanels;
            m_eventPanelSettings = new List<EventPanelSetting>();
            m_lastEventPanelTime = DateTime.MinValue;
            m_supplyStorageTimeList = new List<DateTime>();
        }

        [Optional]
        [SerializableField("eventPanels", "イベントパネル")]
        protected List<EventPanel> m_eventPanels;

        [Optional]
        [SerializableField("eventPanelTimings", "イベントパネル設定")]
        protected List<EventPanelSetting> m_eventPanelSettings;

        [Optional]
        [SerializableField("eventPanelLastUpdate")]
        protected DateTime m_lastEventPanelTime;

        [Optional]
        [SerializableField("reserveTimeList")]
        protected List<DateTime> m_supplyStorageTimeList;

        /// <summary>
        /// Each getter returns the stored list itself, not a copy.
        /// </summary>
        public List<EventPanel> eventPanels { get{return m_eventPanels;} }
        public List<EventPanelSetting> eventPanelSettings { get{return m_eventPanelSettings;} }
        public DateTime lastEventPanelTime { get{return m_lastEventPanelTime;} }
        public List<DateTime> supplyStorageTimeList { get{return m_supplyStorageTimeList;} }
    }
    
    public class EventPanelSetting
    {
        [SerializableField("timeSpan")]
        protected TimeSpan m_span;

        [SerializableField("interval")]
        protected TimeSpan m_interval;

        /// <summary>
        /// A single shared instance with zero span and zero interval; its fields have no setters,
        /// so it cannot be changed through this class.
        /// </summary>
        public static EventPanelSetting nullSetting = new EventPanelSetting(new TimeSpan(0), new TimeSpan(0));
        public TimeSpan span { get{return m_span;} }
        public TimeSpan interval { get{return m_interval;} }

        /// <summary>
        /// Leaves both spans at TimeSpan's default of zero.
        /// </summary>
        public EventPanelSetting()
        {
        }

        public EventPanelSetting(TimeSpan span, TimeSpan interval)
        {
            m_span = span;
            m_interval = interval;
        }
    }
}
