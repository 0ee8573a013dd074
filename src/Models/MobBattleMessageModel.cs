/*
 * Adapts a battle target into the mob message shape. Message text and sound are read through the
 * assigned target and its mob. Id, feeling type, conditions and rewards are fixed, so battle
 * messages carry no requirements or rewards.
 */
using System.Collections.Generic;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
  public class MobBattleMessageModel : MobMessageModel
  {
    #region Parameter
    private BattleTargetModel m_target = null;
    public BattleTargetModel target
    {
      get
      {
        return m_target;
      }
      set
      {
        m_target = value;
      }
    }

    private List<BattleItemModel> m_items = null;
    public List<BattleItemModel> items
    {
      get
      {
        return m_items;
      }
      set
      {
        m_items = value;
      }
    }
    public bool showBalloon
    {
      get;
      set;
    }
    #endregion
    #region Method

    public MobBattleMessageModel()
      : base()
    {
    }

    #endregion
    #region Override

    public override int id
    {
      get
      {
        return 0;
      }
    }

    public override FeelingType type
    {
      get
      {
        return FeelingType.BATTLE;
      }
    }
    public override string message
    {
      get
      {
        // Reads through target on every call, so target must be assigned before this is read or a
        // NullReferenceException is thrown.
        return m_target.message;
      }
    }
    public override List<TargetUserCondtion> conditions
    {
      get
      {
        // A new empty list is returned on each call, so IsValid in MobMessageModelExtensions
        // always passes for battle messages.
        return new List<TargetUserCondtion>();
      }
    }
    public override List<Reward> rewards
    {
      get
      {
        return new List<Reward>();
      }
    }

    public override string soundName
    {
      get
      {
        return m_target.mob.soundFile;
      }
    }
    #endregion
  }
}
