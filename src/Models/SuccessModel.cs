/*
 * Reports an outcome as an XorInt flag plus a reason text. success is true only when the flag
 * equals exactly 1, so any other number counts as failure.
 */
namespace President.Models
{
    /// <summary>
    /// 成功か失敗かを返却するだけのモデル
    /// </summary>
    public class SuccessModel
    {
        [SerializableField("success")]
        private XorInt m_success;    // 1 = 成功, 0 = 失敗

        [SerializableField("reason", "失敗理由")]
        protected string m_reason;

        public bool success { get { return m_success == 1; } }
        public string reason { get { return m_reason; } }
    }
}
