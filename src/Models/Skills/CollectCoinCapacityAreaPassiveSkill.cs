/*
 * Defines area passive skills that choose the buildings they affect by lists of building ids and
 * building types, and narrows the coin-capacity variants to coin-collecting buildings. The generic
 * CoinCapacityAreaPassiveSkill<T> creates a fresh struct T on each call. That struct turns the
 * skill parameter value into either a rate or a flat value, returning zero for the other. The two
 * concrete subclasses at the end bind the percent-up and percent-down structs to their
 * PassiveSkillType keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models.Skills
{
    public abstract class AreaEffectPassiveSkill
        : BuildingPassiveSkill, IHasDescriptionAttribute
    {
        public class AddSkillParam : SkillParam
        {
            [SerializableField("buildingIds"), Optional]
            protected List<Def<BuildingDef>.Ref> m_buildingIds = new List<Def<BuildingDef>.Ref>();

            /// <summary>
            /// 建造物ID
            /// </summary>
            public List<BuildingDef> buildingIds
            {
                get
                {
                    // Each read builds a new list by resolving every stored reference, so an empty
                    // serialized list yields an empty list rather than null.
                    return m_buildingIds.Select(x => x.Value).ToList();
                }
            }

            [Optional, SerializableField("buildingTypes")]
            protected List<Def<BuildingTypeDef>.Ref> m_buildingTypes = new List<Def<BuildingTypeDef>.Ref>();

            /// <summary>
            /// 建造物タイプ
            /// </summary>
            public List<BuildingTypeDef> buildingTypes
            {
                get
                {
                    return m_buildingTypes.Select(x => x.Value).ToList();
                }
            }
        }

        [SerializableField("skillParam", "パッシブスキルパラメーター")] protected AddSkillParam m_skillParam;

        public override SkillParam skillParam
        {
            get
            {
                return m_skillParam;
            }
        }

        /// <summary>
        /// An empty id list matches any building and an empty type list matches any type; for
        /// example, no ids and types [X] matches every building whose def type is X.
        /// </summary>
        public override bool IsEffected(BuildingModel self, BuildingModel target)
        {
            //idが無いか対象がidに含まれ、かつ形が無いか対象が形に含まれる場合
            return (m_skillParam.buildingIds.IsNullOrEmpty() || m_skillParam.buildingIds.Contains(target.def))
                && (m_skillParam.buildingTypes.IsNullOrEmpty() || m_skillParam.buildingTypes.Contains(target.def.type));
        }

        /// <summary>
        /// 説明文
        /// </summary>
        public virtual string description
        {
            get
            {
                // Arguments are ordered as id names, then type names, then the rounded value, so
                // the description template's placeholders must follow that order; one id and no
                // types gives [name, value].
                var args = new List<object>();

                foreach(var id in m_skillParam.buildingIds)
                {
                    args.Add(id.name);
                }
                foreach (var type in m_skillParam.buildingTypes)
                {
                    args.Add(type.name);
                }
                args.Add(Mathf.RoundToInt(skillParam.value));

                return descDef.GetDescription(args.ToArray(), false, true);
            }
        }
    }

    public class CoinCapacityAreaPassiveSkill<T>
        : AreaEffectPassiveSkill, IAreaCoinPassiveSkill
        where T : struct, IParamType
    {
        public int GetCoinRate()
        {
            // T holds no state that the code reads, so a default instance is enough to choose how
            // the parameter value is converted.
            var t = new T();
            return t.GetRate(skillParam);
        }

        public int GetCoinValue()
        {
            var t = new T();
            return t.GetValue(skillParam);
        }

        public override bool IsEffected(BuildingModel self, BuildingModel target)
        {
            // Adds a further filter on top of the id and type match: only buildings that collect
            // coins are affected.
            return base.IsEffected(self,target) && target.def.collectType == BuildingDef.CollectType.COIN;
        }
    }

    public struct PercentUp : IParamType
    {
        public int GetRate(BuildingPassiveSkill.SkillParam param)
        {
            // The value is read as a percentage and rounded to an integer, so 12.4 gives a rate of
            // 12; the flat value stays zero.
            return Mathf.RoundToInt(param.value);
        }

        public int GetValue(BuildingPassiveSkill.SkillParam param)
        {
            return 0;
        }
    }

    public struct PercentDown : IParamType
    {
        public int GetRate(BuildingPassiveSkill.SkillParam param)
        {
            // The value is negated before rounding, so a configured 10 gives a rate of -10 and a
            // positive parameter means a decrease.
            return Mathf.RoundToInt(-param.value);
        }

        public int GetValue(BuildingPassiveSkill.SkillParam param)
        {
            return 0;
        }
    }

    public struct ValueUp : IParamType
    {
        public int GetRate(BuildingPassiveSkill.SkillParam param)
        {
            return 0;
        }

        public int GetValue(BuildingPassiveSkill.SkillParam param)
        {
            // Unlike the percent structs, this returns a flat amount and leaves the rate at zero.
            return Mathf.RoundToInt(param.value);
        }
    }

    public struct ValueDown : IParamType
    {
        public int GetRate(BuildingPassiveSkill.SkillParam param)
        {
            return 0;
        }

        public int GetValue(BuildingPassiveSkill.SkillParam param)
        {
            // Negated like PercentDown, so a configured value of 5 yields a flat change of -5.
            return Mathf.RoundToInt(-param.value);
        }
    }

    /// <summary>
    /// 回収スキル増加％(範囲)
    /// </summary>
    [StaticSerializable,SubClass(PassiveSkillType.AREA_COLLECT_COIN_CAPACITY_PERCENT_UP)]
    public class AreaCollectCoinCapacityPersentUpPassiveSkill
        : CoinCapacityAreaPassiveSkill<PercentUp> { };

    /// <summary>
    /// 回収スキル減少％(範囲)
    /// </summary>
    [StaticSerializable, SubClass(PassiveSkillType.AREA_COLLECT_COIN_CAPACITY_PERCENT_DOWN)]
    public class AreaCollectCoinCapacityPersentDownPassiveSkill
        : CoinCapacityAreaPassiveSkill<PercentDown> { };
}
