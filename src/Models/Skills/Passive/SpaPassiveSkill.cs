/*
 * Two spa coin passive skills that implement the same GetRate and GetValue pair. Each returns
 * skillParam.value from one method and 0 from the other. The value-up skill reports a flat amount
 * through GetValue and the percent-up skill reports a rate through GetRate. Combining both methods
 * over a set of skills therefore counts each skill in only one of them.
 */
using President.Models.Actions;
using President.Models.Defs;

namespace President.Models.Skills.Passive {
  [StaticSerializable()]
  [SubClass(PassiveSkillType.COLLECT_SPA_COIN_UP)]
  public class SpaCoinValueUpPassiveSkill : BuildingPassiveSkill, IChangeParamPassiveSkill, ISpaCoinPassiveSkill {
    [SerializableField("skillParam")]
    protected SkillParam m_skillParam;

    public override SkillParam skillParam {
      get { return m_skillParam; }
    }

    public int GetRate(BuildingModel self) {
      return 0;
    }

    public int GetValue(BuildingModel self) {
      // If value holds a fraction, the cast drops it toward zero, so 2.9 becomes 2.
      return (int)skillParam.value;
    }
  } // class SpaCoinValueUpPassiveSkill

  [StaticSerializable()]
  [SubClass(PassiveSkillType.COLLECT_SPA_COIN_PERSENT_UP)]
  public class SpaCoinPercentUpPassiveSkill : BuildingPassiveSkill, IChangeParamPassiveSkill, ISpaCoinPassiveSkill {
    [SerializableField("skillParam")]
    protected SkillParam m_skillParam;

    public override SkillParam skillParam {
      get { return m_skillParam; }
    }

    public int GetRate(BuildingModel self) {
      // Same truncation as the flat skill, but the result is reported as a rate rather than a
      // value.
      return (int)skillParam.value;
    }

    public int GetValue(BuildingModel self) {
      return 0;
    }
  } // class SpaCoinPercentUpPassiveSkill
} // namespace President.Models.Skills.Passive
