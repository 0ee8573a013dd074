/*
 * Local notification for a multiplayer session that fires a set number of seconds before the
 * session ends, with a translated message and a fixed link.
 */
namespace President.Models
{
    using System;

    public class MultiLocalNotificationModel : ILocalNotification
    {
        [SerializableField("invokeDate", "保存するのに使う")]
        [Optional]
        protected DateTime m_invokeDate;
        /// <summary>
        /// Lead time in seconds, which defaults to 600, that is ten minutes before the end.
        /// </summary>
        [SerializableField("time", "終了何秒前に通知するか")]
        protected int m_time = 600;
        [SerializableField("message", "通知の内容")]
        protected TranslateModel m_translateMessage;

        public MultiLocalNotificationModel()
        {
        }

        public int id
        {
            // The id is always 1, so every instance uses the same notification id.
            get { return 1; }
        }

        public DateTime invokeDate
        {
            get { return m_invokeDate; }
        }

        public string message
        {
            get { return m_translateMessage.Value; }
        }

        public string url
        {
            get { return "coloplpresident://president.brarovik.jp/multi"; }
        }

        public void SetEndTime(DateTime endTime)
        {
            // For example, an end time of 20:00:00 with m_time 600 gives an invoke date of
            // 19:50:00.
            m_invokeDate = endTime - TimeSpan.FromSeconds(m_time);
        }
    }
}
