/*
 * Generic base for active skills that change a building and a second model of type T, with the
 * same payment flow as the single-target skill. The constructor fixes the skill price. When the
 * coefficient is above 1, it gives a price-raising ability on the building a period from today's
 * zero hour to the next, then multiplies it. Prepare charges the price. Execute starts the primary
 * building's cool time and, for a manageable context, plays a coin effect.
 */
using System;
using System.Linq;
using President.Grid;

namespace President.Models
{
    /// <summary>
    /// 二つのモデルの状態を書き換えるスキルの基底クラス
    /// アクティブスキル発動の支払い情報を作る
    /// </summary>
    public class DoubleTargetActiveSkillAction<T> : DoubleTargetAction<BuildingModel, T>
        where T : class, IHasHash, IHasVersion, new()
    {
        [Optional]
        [SerializableField("skillPrice")]
        public PriceModel m_skillPrice;

        [Optional]
        [SerializableField("priceAbilityHash")]
        protected string m_priceAbilityHash;

        [SerializableField("slotBuildingId"), Optional]
        protected Defs.BuildingDef.Ref m_temporaryId;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public DoubleTargetActiveSkillAction() { }
        public DoubleTargetActiveSkillAction(BuildingModel building, T second)
            : base(building, second)
        {
            this.m_skillPrice = building.activeSkill.TotalPayPrice(Session.current.user, building);
            float coefficient = building.activeSkill.coefficient;
            // There is no special case for the exchange-point-to-people skill here; any
            // coefficient above 1 goes through the price-raising ability.
            if (coefficient > 1f)
            {
                // 時間を増やす代わりにPrice増加
                var ability = building.abilities.OfType<SkillPriceIncreasingAbilityModel>().FirstOrDefault();
                if (ability == null)
                {
                    ability = new SkillPriceIncreasingAbilityModel();
                    building.abilities.Add(ability);
                }
                var now = DateTimeUtil.GetZeroHour(TimeProvider.time);
                var nextday = DateTimeUtil.GetNextZeroHour(TimeProvider.time);
                // The period is rewritten for both a found and a new ability, and it starts at
                // today's zero hour rather than the current time.
                ability.UpdateStatus(ability.hash, now, nextday, new System.Collections.Generic.List<string>());
                ability.Mul(coefficient);
                m_priceAbilityHash = ability.hash;
            }

            if (building.m_temporaryActiveSkill != null)
            {
                m_temporaryId = building.m_temporaryActiveSkill.Reference;
            }
        }

        public override bool Prepare(UserModel context)
        {
            context.Pay(m_skillPrice);
            return base.Prepare(context);
        }

        public override bool Execute(UserModel context)
        {
            // The cool time is set on the building, which is the primary target; the second model
            // is left to the base Execute.
            var building = GetPrimaryValue(context.buildings);
            building.SetActiveSkillCoolTimeStart(TimeProvider.time);

            if (this.IsManageable(context))
            {
                CollectCoinEffect.I.Shot(GridFacade.Instance.Retrieve(building).balloonRoot.position, m_skillPrice.Reverse());
            }

            return base.Execute(context);
        }
    }
}
