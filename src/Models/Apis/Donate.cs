using President.Networking;

namespace President.Models.Apis
{
    /// <summary>
    /// Request model of /social/donate
    /// 要求に対して寄付を実行します
    /// </summary>
    [EntryPoint("/social/donate", "要求に対して寄付を実行します")]
    public class Donate : Api<None>
    {
        /// <summary>
        /// Request id is a long, unlike the int ids used by other calls here.
        /// </summary>
        [PostParam("id", "要求のID")]
        private long m_id;

        [PostParam("point", "トレードポイント")]
        private int m_point;

        /// <summary>
        /// ダイレクト入力での寄付
        /// </summary>
        /// <param name="id">要求ID</param>
        /// <param name="point">トレードポイント</param>
        public Donate(long id, int point)
        {
            m_id = id;
            m_point = point;
        }
    }
}
