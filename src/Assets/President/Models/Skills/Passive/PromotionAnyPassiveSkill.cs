/*
 * Defines a building passive skill keyed to one building type. IsValid accepts a building only
 * when its definition's type id equals the configured type id and the building also has a combined
 * promotion. The skillParam override exposes the serialized parameter object through the base
 * type.
 */
using UnityEngine;
using President;
using President.Models;
using President.Models.Defs;

namespace Assets.President.Models.Skills.Passive
{
  [SubClass(PassiveSkillType.PROMOTION_ANY)]
  public class PromotionAnyPassiveSkill : BuildingPassiveSkill
  {
    [SerializableField("skillParam")]
    protected PromotionAnyPassiveSkill.PromotionSkillParam m_skillParam;

    public PromotionAnyPassiveSkill()
    {
    }

    public override BuildingPassiveSkill.SkillParam skillParam
    {
      get
      {
        return this.m_skillParam;
      }
    }

    public bool IsValid(global::President.Models.BuildingModel self)
    {
      // Both conditions must hold. A building of the right type without a combined promotion is
      // rejected, and so is a promoted building of another type.
      return self.def.type.id == this.m_skillParam.m_type.id && self.hasCombinedPromotion;
    }

    public class PromotionSkillParam : BuildingPassiveSkill.SkillParam
    {
      [SerializableField("type")]
      [Optional]
      public Def<BuildingTypeDef>.Ref m_type = new Def<BuildingTypeDef>.Ref(4);

      public PromotionSkillParam()
      {
      }
    }
  }
}
