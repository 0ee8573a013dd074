using System.Collections.Generic;
using President.App;
using MainStates = President.App.MainStates;

namespace President.Models
{
    /// <summary>
    /// Daily login bonus reply. Every field is optional, so any of them may be missing. Only
    /// bonusList starts as an empty list rather than null. Bonus is marked System.Serializable, so
    /// Unity can also serialize it.
    /// </summary>
    public class LoginBonusModel
    {
        /// <summary>
        /// このレスポンスにおける当月のボーナスロール回数
        /// </summary>
        [SerializableField("round")]
        [Optional]
        public XorInt round;

        /// <summary>
        /// このレスポンスにおける「1月1日からのボーナス獲得日数」
        /// </summary>
        [SerializableField("i")]
        [Optional]
        public XorInt i;

        /// <summary>
        /// ログイボで獲得したボーナス
        /// </summary>
        [SerializableField("bonus")]
        [Optional]
        public Bonus bonus;

        /// <summary>
        /// スロットの情報
        /// 毎回くるわけではないので、なくても大丈夫にしておく
        /// </summary>
        [SerializableField("slot")]
        [Optional]
        public MainStates.LoginSlotModel slot;

        /// <summary>
        /// このログインボーナスシーケンスの
        /// 初ログインだった場合は、その時点までのボーナスが詰まったリスト
        /// 初ログインでなかった場合は、、本日分のボーナスのリスト（１種類）
        /// </summary>
        [SerializableField("bonusList")]
        [Optional]
        public List<Bonus> bonusList = new List<Bonus>();

        /// <summary>
        /// ログインボーナス付与報酬として渡されるオブジェクト
        /// </summary>
        [System.Serializable]
        public class Bonus
        {
            /// <summary>
            /// 付与報酬
            /// </summary>
            [SerializableField("reward")]
            [Optional]
            public Reward reward;

            /// <summary>
            /// 付与レア度
            /// </summary>
            [SerializableField("rare")]
            [Optional]
            public XorInt rare;

            /// <summary>
            /// Values of rare. Normal is also the value of a bonus without one.
            /// </summary>
            public static class Rarity
            {
                public const int Normal = 0;
            }
        }
    }
}
