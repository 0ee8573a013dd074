/*
 * Attacker ability that triggers a happening on an attacked building. Its parameters hold a
 * happening definition reference plus a range flag and size, and invocation hands that happening
 * to the user model. A building qualifies when HappeningDef.CanTakeHappening accepts it for the
 * configured happening, and a tap effect on the building's grid object marks the hit.
 */
using System.Collections.Generic;

namespace President.Models.abilities
{
    using President.Grid;
    using President.Models.Defs;
    using President.Models.Skills;

    /// <summary>
    /// 攻撃した情報から建物のハプニングの抽選を行うアビリティ
    /// </summary>
    [SubClassAttribute(AbilityType.TAKE_HAPPENING)]
    public class HappeningAbility : AttackerAbility
    {
        /// <summary>
        /// パラメーター
        /// </summary>
        [SerializableField("param", "パラメーター"), TemporaryOptionalAttribute]
        protected AbilityParam m_param = new AbilityParam();
        /// <summary>
        /// コンストラクター
        /// </summary>
        public HappeningAbility()
        {
        }
        /// <summary>
        /// パラメーター
        /// </summary>
        public AbilityParam param { get { return this.m_param; } }

        /// <summary>
        /// 何かの理由でアビリティ発動のタイミングで判定が取りたい時に使用する
        /// </summary>
        /// <param name="user">ユーザー情報</param>
        /// <param name="attacker">アタッカー情報</param>
        /// <param name="building">建物情報</param>
        /// <param name="damage">ダメージ</param>
        /// <returns>アクション</returns>
        public override PresidentAction Invoke(UserModel user, AttackerModel attacker, BuildingModel building, int damage)
        {
            // The happening reference is resolved with Value on each call, and the action built by
            // TakeAttackerHappening is returned as is; the damage argument is not passed on.
            return user.TakeAttackerHappening(attacker, building, param.happening.Value);
        }

        /// <summary>
        /// アビリティ発動時のエフェクトを表示する
        /// </summary>
        /// <param name="building">エフェクトを表示する対象</param>
        public override void ShowAttackEffect(BuildingModel building)
        {
            // Only the tap effect plays here; there is no item effect.
            var b = GridFacade.Instance.Retrieve(building);
            b.StartTapEffect();
        }

        /// <summary>
        /// 指定した建物をこのアビリティの対象とすることができるか
        /// </summary>
        /// <param name="building">建物情報</param>
        /// <returns>条件を満たしているかどうか</returns>
        public override bool IsInvokableBuilding(BuildingModel building)
        {
            // Every call starts the check from a new empty building set with both flags false, so
            // nothing carries over between checks. It uses the same happening definition that
            // Invoke triggers, so a building accepted here is one that Invoke's happening applies
            // to.
            return HappeningDef.CanTakeHappening(
                this.param.happening.Value.happeningDef,
                building,
                new HashSet<BuildingModel>(),
                false,
                false
                );
        }

        /// <summary>
        /// パラメーター
        /// </summary>
        public class AbilityParam
        {
            /// <summary>
            /// 範囲攻撃かどうか
            /// </summary>
            [SerializableField("isAttackRound", "周囲にハプニングを発生させるか"), TemporaryOptional]
            protected bool m_isAttackRound;
            /// <summary>
            /// 発生させるハプニング
            /// </summary>
            [SerializableField("happening", "起こす対象のハプニング"), TemporaryOptional]
            protected Def<HappeningParamDef>.Ref m_happening = new Def<HappeningParamDef>.Ref(3);
            /// <summary>
            /// 発生させる範囲サイズ
            /// </summary>
            [SerializableField("AttackRoundSize", "周囲にハプニングを発生させるサイズ"), TemporaryOptional]
            protected int m_attackRoundSize = 1;

            /// <summary>
            /// コンストラクター
            /// </summary>
            public AbilityParam()
            {
            }

            /// <summary>
            /// 発生させるハプニング
            /// </summary>
            public Def<HappeningParamDef>.Ref happening { get { return this.m_happening; } }

            /// <summary>
            /// 範囲攻撃かどうか
            /// </summary>
            public bool isAttackRound { get { return this.m_isAttackRound; } }

            /// <summary>
            /// 発生させる範囲サイズ
            /// </summary>
            public int attackRoundSize { get { return this.m_attackRoundSize; } }
        }
    }
}
