/*
 * Three restaurant building passive skills, each reading its "skillParam" field from serialized
 * data and exposing it through the overridden base skillParam property. Each class carries its own
 * PassiveSkillType value in its SubClass attribute. The guest and sheet skills store a nested
 * subclass of SkillParam with extra fields. They also add a typed accessor over the same field so
 * callers can reach those fields without a cast.
 */
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models.Skills.Passive {
  [StaticSerializable()]
  [SubClass(PassiveSkillType.RESTAURANT_REGISTER)]
  public class RestaurantRegisterPassiveSkill : BuildingPassiveSkill {
    [SerializableField("skillParam")]
    protected SkillParam m_skillParam;

    public override SkillParam skillParam {
      get { return m_skillParam; }
    }
  } // class RestaurantRegisterPassiveSkill

  [StaticSerializable()]
  [SubClass(PassiveSkillType.RESTAURANT_INCREASE_GUEST)]
  public class RestaurantIncreaseGuestPassiveSkill : BuildingPassiveSkill {
    [SerializableField("skillParam")]
    protected RegisterSkillParam m_skillParam;

    public override SkillParam skillParam {
      get { return m_skillParam; }
    }

    /// <summary>
    /// Returns the same object as skillParam, typed as RegisterSkillParam so m_gurestPerMin is
    /// reachable directly.
    /// </summary>
    public RegisterSkillParam registerParam {
      get { return m_skillParam; }
    }

    public class RegisterSkillParam : BuildingPassiveSkill.SkillParam {
      [SerializableField("guestPerMin")]
      public int m_gurestPerMin = 1;
    } // class RegisterSkillParam

    
  } // class RestaurantIncreaseGuestPassiveSkill

  [StaticSerializable()]
  [SubClass(PassiveSkillType.RESTAURANT_SHEET)]
  public class RestaurantSheetPassiveSkill : BuildingPassiveSkill {
    [SerializableField("skillParam")]
    protected SheetSkillParam m_skillParam;

    public override SkillParam skillParam {
      get { return m_skillParam; }
    }

    public SheetSkillParam sheetParam {
      get { return m_skillParam; }
    }

    #region SkillParam
    public class SheetSkillParam : BuildingPassiveSkill.SkillParam {
      [SerializableField("time")][Optional]
      public int    m_time;
      [SerializableField("pos")][Optional]
      public List<UnityEngine.Vector2> m_posList = new List<UnityEngine.Vector2>() {UnityEngine.Vector2.zero};
    } // class SheetSkillParam
    #endregion
  } // class RestaurantSheetPassiveSkill
} // namespace President.Models.Skills.Passive
