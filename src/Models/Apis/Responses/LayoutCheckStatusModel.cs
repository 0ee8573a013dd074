/*
 * Holds the status code from a layout status-check response in a private serialized field, read
 * and written through one property.
 */
using UnityEngine;
using President.App;
using President.Models;

namespace President.Models.Apis.Responses
{
    /// <summary>
    /// 配置演出の情報更新のレスポンス
    /// </summary>
    public class LayoutCheckStatusModel
    {
        /// <summary>
        /// 情報更新のステータス
        /// 0であれば、データ待ち
        /// 1であれば、データ更新完了
        /// 2であれば、データ更新失敗(Donを強制終了)
        /// </summary>
        [SerializableField("status")]
        private int m_status;

        #region get/set

        /// <summary>
        /// Passes the raw int through unchanged; nothing limits it to the 0, 1 and 2 meanings
        /// listed on the field.
        /// </summary>
        public int status { get { return m_status; } set { m_status = value; } }

        #endregion

    }
}
