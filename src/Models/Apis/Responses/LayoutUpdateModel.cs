/*
 * Wraps the single command code returned by a layout update response, stored in a serialized
 * private field and read or overwritten through a public property.
 */
using UnityEngine;
using President.App;
using President.Models;

namespace President.Models.Apis.Responses
{
    /// <summary>
    /// 配置演出更新のレスポンス
    /// </summary>
    public class LayoutUpdateModel
    {
        /// <summary>
        /// 情報更新コマンド
        /// 0であれば、続ける
        /// 1であれば、すぐ中止して次のシーケンスへ
        /// 2であれば、エラー（タイムアウトなどの理由で中止）
        /// 3であれば、次のシーケンスへ進むが、エラーとあつかい終了
        /// </summary>
        [SerializableField("command")]
        private int m_command;

        #region get/set

        /// <summary>
        /// No validation is done, so codes outside 0 to 3 reach the caller unchanged.
        /// </summary>
        public int command { get { return m_command; } set { m_command = value; } }

        #endregion

    }
}
