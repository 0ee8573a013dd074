/*
 * Builds and runs an active-skill action for one building. The constructor fixes the skill's total
 * price and, when the skill coefficient is above 1, multiplies a price-raising ability on the
 * building instead of changing time. For the exchange-point-to-people skill, that skill's own
 * ability is multiplied instead. Prepare charges the fixed price before the base preparation.
 * Execute starts the skill's cool time and, for a manageable context, plays a coin effect at the
 * building before handing over to the base.
 */
using System;
using System.Linq;
using President.Grid;

namespace President.Models
{
    /// <summary>
    /// アクティブスキル実行を伝えるアクション
    /// </summary>
    public class ActiveSkillAction : BuildingAction
    {
        /// <summary>
        /// Computed once in the constructor, so Prepare charges the amount fixed at creation even
        /// if the skill's pricing changes before the action runs.
        /// </summary>
        [SerializableField("skillPrice")]
        [Optional]
        public PriceModel m_skillPrice;

        /// <summary>
        /// Hash of the ability multiplied in the constructor; left unset when the coefficient is 1
        /// or less, and for the exchange-point-to-people skill.
        /// </summary>
        [SerializableField("priceAbilityHash"), Optional]
        protected string m_priceAbilityHash;

        [Optional]
        [SerializableField("slotBuildingId")]
        protected Defs.BuildingDef.Ref m_temporaryId;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public ActiveSkillAction() { }
        public ActiveSkillAction(BuildingModel building)
            : base(building)
        {
            this.m_skillPrice = building.activeSkill.TotalPayPrice(Session.current.user, building);
            float coefficient = building.activeSkill.coefficient;
            if (coefficient > 1f && building.activeSkill.descDef.identifier != SkillType.EXCHANGE_POINT_TO_PEOPLE)
            {
                // 時間を増やす代わりにPrice増加
                var ability = building.abilities.OfType<SkillPriceIncreasingAbilityModel>().FirstOrDefault();
                if (ability == null)
                {
                    // A newly created ability is given a period from now until the next zero hour,
                    // so the raised price lasts until the day turns.
                    var nextday = DateTimeUtil.GetNextZeroHour(TimeProvider.time);
                    ability = new SkillPriceIncreasingAbilityModel();
                    ability.UpdateStatus(ability.hash, TimeProvider.time, nextday, new System.Collections.Generic.List<string>());
                    building.abilities.Add(ability);
                }
                // Mul runs whether the ability was just made or already existed, so every
                // activation with a coefficient above 1 multiplies the same ability again.
                ability.Mul(coefficient);
                m_priceAbilityHash = ability.hash;

            }
            else if (coefficient > 1f && building.activeSkill.descDef.identifier == SkillType.EXCHANGE_POINT_TO_PEOPLE)
            {// SkillType.EXCHANGE_POINT_TO_PEOPLE 特殊対応
                var peopleAbility = building.abilities.OfType<ExchangePointToPeopleAbilityModel>().FirstOrDefault();
                if (peopleAbility != null)
                {
                    // No ability is created on this path; if the building has none, the
                    // coefficient has no effect.
                    peopleAbility.Mul(coefficient);
                }
            }

            // m_temporaryId stays null when the building has no temporary active skill.
            if (building.m_temporaryActiveSkill != null)
            {
                m_temporaryId = building.m_temporaryActiveSkill.Reference;
            }
        }

        public override bool Prepare(UserModel context)
        {
            // The price is paid before base.Prepare runs.
            context.Pay(m_skillPrice);
            return base.Prepare(context);
        }

        public override bool Execute(UserModel context)
        {
            var building = GetValue(context.buildings);

            building.SetActiveSkillCoolTimeStart(TimeProvider.time);

            if (this.IsManageable(context))
            {
                // The effect is shown at the balloon root of the building's grid object and
                // receives the reversed skill price.
                CollectCoinEffect.I.Shot(GridFacade.Instance.Retrieve(building).balloonRoot.position, m_skillPrice.Reverse());
            }

            return base.Execute(context);
        }
    }
}
