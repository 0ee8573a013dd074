/*
 * Carries the two integers from the response that starts a layout sequence, the send count and the
 * delay time, each read from its own serialized key and exposed as a read/write property.
 */
using UnityEngine;
using President.App;
using President.Models;

namespace President.Models.Apis.Responses
{
    /// <summary>
    /// 配置演出開始のレスポンス
    /// </summary>
    public class LayoutStartModel
    {
        /// <summary>
        /// 餌の放流数
        /// </summary>
        [SerializableField("sendCount")]
        private int m_sendCount;

        /// <summary>
        /// ディレイ時間
        /// </summary>
        [SerializableField("delayTime")]
        private int m_delayTime;

        #region get/set

        /// <summary>
        /// Plain read/write wrapper; a missing or negative count is not checked here.
        /// </summary>
        public int sendCount { get { return m_sendCount; } set { m_sendCount = value; } }

        /// <summary>
        /// The unit of the delay is not fixed by this class; the int is stored as received.
        /// </summary>
        public int delayTime { get { return m_delayTime; } set { m_delayTime = value; } }

        #endregion

    }
}
