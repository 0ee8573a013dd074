
/*
 * Works out a building capacity change for buildings in an area. Both the rate and the flat value
 * are read from skillParam by the struct T, and each subclass only chooses which T to use.
 */
namespace President.Models.Skills
{
    /// <summary>
    /// 施設制限数に影響するパッシブスキル
    /// </summary>
    public class AreaPeopleCapacityPassiveSkill<T> : AreaEffectPassiveSkill, IBuildingPassiveSkill, IAreaPeoplePassiveSkill where T : struct, IParamType
    {
        /// <summary>
        /// 影響を受ける施設の最大定員を算出
        /// </summary>
        public int GetPeopleRate()
        {
            // T is constrained to struct, so default(T) is a usable instance that needs no
            // allocation.
            var type = default(T);
            return type.GetRate(skillParam);
        }

        /// <summary>
        /// 影響を受ける施設の最大定員を算出
        /// </summary>
        public int GetPeopleValue()
        {
            var type = default(T);
            return type.GetValue(skillParam);
        }

        /// <summary>
        /// 影響を受けるかどうか
        /// </summary>
        /// <param name="self">起因元の施設</param>
        /// <param name="target">判定する施設</param>
        public override bool IsEffected(BuildingModel self, BuildingModel target)
        {
            return base.IsEffected(self, target);
        }
    }
}
