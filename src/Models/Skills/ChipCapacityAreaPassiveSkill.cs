/*
 * Computes coin rate and value by passing skillParam to a default-constructed T, and limits the
 * base area effect to targets that collect chips.
 */
namespace President.Models.Skills
{
    public class ChipCapacityAreaPassiveSkill<T> : AreaEffectPassiveSkill, IBuildingPassiveSkill, IAreaCoinPassiveSkill
        where T : struct, IParamType
    {
        public int GetCoinRate()
        {
            return (new T()).GetRate(this.skillParam);
        }

        public int GetCoinValue()
        {
            return (new T()).GetValue(this.skillParam);
        }

        public override bool IsEffected(BuildingModel self, BuildingModel target)
        {
            // Both conditions must hold, so in-area buildings with any other collect type get no
            // effect.
            return base.IsEffected(self, target) && target.def.collectType == Defs.BuildingDef.CollectType.CHIP;
        }
    }
}
