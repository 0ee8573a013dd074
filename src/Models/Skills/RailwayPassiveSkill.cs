/*
 * Declares the railway family of building passive skills: station, rail, depot and social
 * exchange, all derived from RailwayPassiveSkill. Subclasses that carry their own parameters
 * override skillParam to return their serialized object. The rail skill inherits the base
 * fallback. The station skill stores grid points as integer pairs, converts them to Vector2 lists,
 * and offsets them by a building position, picking the rotated or unrotated set. The depot and
 * exchange parameter classes mainly expose serialized values with defaults.
 */
using President.Models;
using President.Models.Defs;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models.Skills
{
  public abstract class RailwayPassiveSkill : BuildingPassiveSkill
  {
    protected RailwayPassiveSkill()
    {
    }

    public override BuildingPassiveSkill.SkillParam skillParam
    {
      get
      {
        // A new empty parameter object is built on every call, so callers never share or mutate
        // one instance. RailwayRailPassiveSkill declares no parameter and gets this result.
        return new BuildingPassiveSkill.SkillParam();
      }
    }
  }

  /// <summary>
  /// Plain pair of points. Both fields start as Vector2.zero.
  /// </summary>
  public class ConnectingData
  {
    public UnityEngine.Vector2 connectingPoint;
    public UnityEngine.Vector2 stopPoint;
  }

  [SubClass(PassiveSkillType.RAILWAY_STATION)]
  public class RailwayStationPassiveSkill : RailwayPassiveSkill
  {
    [SerializableField("skillParam", "パッシブスキルパラメーター")]
    protected RailwayStationPassiveSkill.StationSkillParam m_skillParam;

    public RailwayStationPassiveSkill()
    {
    }

    /// <summary>
    /// Returns the same object as skillParam, but typed, so callers reach the station lists without
    /// casting.
    /// </summary>
    public RailwayStationPassiveSkill.StationSkillParam stationParam
    {
      get
      {
        return this.m_skillParam;
      }
    }

    public override BuildingPassiveSkill.SkillParam skillParam
    {
      get
      {
        return this.m_skillParam;
      }
    }

    /// <summary>
    /// Chooses the rotated or unrotated rail list, then translates each point by pos. Example: a
    /// stored pair [2,0] with pos (10,5) yields (12,5). The offset is applied lazily, on every
    /// enumeration of the result.
    /// </summary>
    public IEnumerable<Vector2> GetRailPoints(bool rotation, Vector2 pos)
    {
      if (rotation)
      {
        IEnumerable<Vector2> vector2s = this.m_skillParam.rotated.Select<Vector2, Vector2>(s => s + pos);
        return vector2s;
      }
      IEnumerable<Vector2> vector2s1 = this.m_skillParam.normal.Select<Vector2, Vector2>(s => s + pos);
      return vector2s1;
    }

    /// <summary>
    /// Works like GetRailPoints, but over the connection-point lists.
    /// </summary>
    public IEnumerable<Vector2> GetConnectionPoints(bool rotation, Vector2 pos)
    {
      if (rotation)
      {
        IEnumerable<Vector2> vector2s = this.m_skillParam.rotatedConnects.Select<Vector2, Vector2>(s => s + pos);
        return vector2s;
      }
      IEnumerable<Vector2> vector2s1 = this.m_skillParam.connects.Select<Vector2, Vector2>(s => s + pos);
      return vector2s1;
    }

    /// <summary>
    /// Each list holds integer pairs for one orientation. Callers pick the orientation through the
    /// rotation flag.
    /// </summary>
    public class StationSkillParam : BuildingPassiveSkill.SkillParam
    {
      [SerializableField("railPoints", "回転なし")]
      protected List<int[]> m_normal;
      [SerializableField("railPointsRotation", "回転なし")]
      protected List<int[]> m_rotated;
      [SerializableField("connectionPoints")]
      protected List<int[]> m_connects;
      [SerializableField("connectionPointsRotation")]
      protected List<int[]> m_rotatedConnects;
      [SerializableField("stoppable")]
      [Optional]
      protected bool m_stoppable;

      public List<Vector2> normal
      {
        get
        {
          // Each entry must have at least two elements, read as x then y; extra elements are
          // ignored and a shorter array throws. A new list is built on every access, so editing it
          // does not change the stored data.
          return this.m_normal.Select<int[], Vector2>(s => new Vector2(s[0], s[1])).ToList<Vector2>();
        }
      }

      public List<Vector2> rotated
      {
        get
        {
          return this.m_rotated.Select<int[], Vector2>(s => new Vector2(s[0], s[1])).ToList<Vector2>();
        }
      }

      public List<Vector2> connects
      {
        get
        {
          return this.m_connects.Select<int[], Vector2>(s => new Vector2(s[0], s[1])).ToList<Vector2>();
        }
      }

      public List<Vector2> rotatedConnects
      {
        get
        {
          return this.m_rotatedConnects.Select<int[], Vector2>(s => new Vector2(s[0], s[1])).ToList<Vector2>();
        }
      }

      public bool stoppable
      {
        get
        {
          return this.m_stoppable;
        }
      }
    }
  }

  [SubClass(PassiveSkillType.RAILWAY_RAIL)]
  public class RailwayRailPassiveSkill : RailwayPassiveSkill
  {
    public RailwayRailPassiveSkill()
    {
    }
  }

  [SubClass(PassiveSkillType.RAILWAY_DEPOT)]
  public class RailwayDepotPassiveSkill : RailwayPassiveSkill
  {
    [SerializableField("skillParam", "パッシブスキルパラメーター")]
    protected RailwayDepotPassiveSkill.DepotSkillParam m_skillParam;

    public RailwayDepotPassiveSkill()
    {
    }

    public RailwayDepotPassiveSkill.DepotSkillParam depotSkill
    {
      get
      {
        return this.m_skillParam;
      }
    }

    public override BuildingPassiveSkill.SkillParam skillParam
    {
      get
      {
        return this.m_skillParam;
      }
    }

    /// <summary>
    /// Only m_train is current. The other fields are marked Obsolete and are kept only so older
    /// data still maps onto this class.
    /// </summary>
    public class DepotSkillParam : BuildingPassiveSkill.SkillParam
    {
      [Optional]
      [SerializableField("leadChara", "")]
      [Obsolete]
      protected string m_leadChara;
      [Optional]
      [SerializableField("carryChara", "")]
      [Obsolete]
      protected string m_carryChara;
      [Optional]
      [SerializableField("speed")]
      [Obsolete]
      protected int m_speed;
      [Optional]
      [SerializableField("charaCount")]
      [Obsolete]
      protected int m_count;
      [Optional]
      [SerializableField("defaultTrain")]
      protected Def<TrainDef>.Ref m_train = new Def<TrainDef>.Ref(1);

      [Obsolete]
      public string leadChara
      {
        get
        {
          return this.m_leadChara;
        }
      }

      [Obsolete]
      public string carryChara
      {
        get
        {
          return this.m_carryChara;
        }
      }

      [Obsolete]
      public int speed
      {
        get
        {
          return this.m_speed;
        }
      }

      [Obsolete]
      public int count
      {
        get
        {
          return this.m_count;
        }
      }

      public TrainDef train
      {
        get
        {
          // Resolves the reference on each access instead of caching the definition.
          return this.m_train.Value;
        }
      }
    }
  }

  [SubClass(PassiveSkillType.SOCIAL_EXCHANGE)]
  public class SocialExchangePassiveSkill : RailwayPassiveSkill
  {
    [SerializableField("skillParam", "パッシブスキルパラメーター")]
    protected SocialExchangePassiveSkill.ExchageSkillParam m_skillParam;

    public SocialExchangePassiveSkill()
    {
    }

    public SocialExchangePassiveSkill.ExchageSkillParam exchageParam
    {
      get
      {
        return this.m_skillParam;
      }
    }

    public override BuildingPassiveSkill.SkillParam skillParam
    {
      get
      {
        return this.m_skillParam;
      }
    }

    /// <summary>
    /// Settings for the exchange building: a display text and a level threshold, each with a
    /// default used when the field is left unset.
    /// </summary>
    public class ExchageSkillParam : BuildingPassiveSkill.SkillParam
    {
      [SerializableField("text")]
      [Optional]
      protected string m_text = "アイテム交換";
      [Optional]
      [SerializableField("unlockLevel")]
      protected int m_unlockLevel = 12;

      public string text
      {
        get
        {
          return this.m_text;
        }
      }

      public int unlockLevel
      {
        get
        {
          return this.m_unlockLevel;
        }
      }
    }
  }
}
