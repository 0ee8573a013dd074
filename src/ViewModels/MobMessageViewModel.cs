/*
 * Turns a mob's message model into the state and actions of a speech balloon and its detail panel.
 * The balloonType getter classifies the model once per read, and every is* flag and panel grouping
 * is derived from that result. A tap goes through OnBalloon, which checks the COLLECT_MOB feature,
 * emits OPEN_BALLOON and calls OpenDetail; that hides the balloon, locks m_lockerControllers on
 * the main event queue and claims rewards through GetReward. GetReward sends a reward request, and
 * its callback plays effects and then applies the returned rewards to the login user. OnClose, or
 * Dispose if the panel is still open, releases the locks; m_showDetail records whether they are
 * held.
 */
using UnityEngine;
using System.Collections.Generic;
using President.App;
using President.Models;
using President.Models.Defs;
using President.Models.Actions.Building.Happening;
using President.Grid;
using President.Tweening;

namespace President.ViewModels
{
  public class MobMessageViewModel : ViewModel
  {

  
    /// <summary>
    /// Read by every flag; the mission subclass keeps its own, more specific copy beside this one.
    /// </summary>
    private MobMessageModel m_model;

    private Mob m_mob;




    /// <summary>
    /// True from OpenDetail until OnClose; it gates both the unlock in OnClose and the one in
    /// Dispose, so locks are released once.
    /// </summary>
    protected bool m_showDetail;
    /// <summary>
    /// Filled by the Lock call in OpenDetail and emptied by UnlockAll in OnClose or Dispose.
    /// </summary>
    private List<LockerController> m_lockerControllers = new List<LockerController>();
    protected bool m_showBalloon = true;

    public MobMessageViewModel(MobMessageModel model, Mob mob)
    {
      m_model = model;
      m_mob = mob;

    }

    protected enum BalloonType
    {
      POSITIVE,
      NEGATIVE,
      NEUTRAL,
      MISSION_POSITIVE,
      MISSION_NEGATIVE,
      PRESENT,
      TRAVEL,
      HUNT,
      CLEAR,
      HELP,
      HAPPENING,
      LIMITED,
      BATTLE,
      NO_SHEET, //つくるシートがありません
      NO_CAT, //逃げ出した猫がいません
      DRIFTING0,
      DRIFTING1,
      DRIFTING2,
      NONE,
    }


public MobMessageModel model {
  get { return m_model; }
}



    /// <summary>
    /// The first matching branch wins, so order decides overlaps: drifting and happening types beat
    /// rewards, and STALL, GARBAGE or any matryoshka mob give NONE even when rewards exist.
    /// Example: a POSITIVE message with one reward returns PRESENT, not POSITIVE; a type matched by
    /// no branch falls through to NEUTRAL.
    /// </summary>
    protected virtual BalloonType balloonType
    {
      get {
        if (m_model.type == FeelingType.DRIFTING0) {
          return BalloonType.DRIFTING0;

        } else
        if (m_model.type == FeelingType.DRIFTING1) {
          return BalloonType.DRIFTING1;

        } else
        if (m_model.type == FeelingType.DRIFTING2) {
          return BalloonType.DRIFTING2;

        } else
        if (m_model.type == FeelingType.HAPPENING1) {
          return BalloonType.HAPPENING;

        } else
        if (m_model.type == FeelingType.HAPPENING2) {
          return BalloonType.HAPPENING;


        } else
        if (m_model.type == FeelingType.STALL) {
          return BalloonType.NONE;

        } else
        if (m_model.type == FeelingType.GARBAGE || m_mob.def.isMatryoshka) {
            return BalloonType.NONE;

        } else if (m_model.type == FeelingType.TRAVEL) {
            return BalloonType.TRAVEL;

        } else if (m_model.type == FeelingType.HUNT || m_model.type == FeelingType.CHESHIRE_HUNT) {
            return BalloonType.HUNT;


        } else if (m_model.rewards != null && m_model.rewards.Count > 0) {
            return BalloonType.PRESENT;

        } else if (m_model.type == FeelingType.POSITIVE) {
            return BalloonType.POSITIVE;

        } else if (m_model.type == FeelingType.NEGATIVE) {
            return BalloonType.NEGATIVE;

        } else if (m_model.type == FeelingType.HUNT_HELP || m_model.type == FeelingType.CHESHIRE_HUNT_HELP) {
            return BalloonType.HELP;

        } else if (m_model.type == FeelingType.BATTLE) {
            return BalloonType.BATTLE;
          }


        else {
          return BalloonType.NEUTRAL;
        }
      }
    }



    public string message
    {
      get { return m_model.message; }
    }

    public bool hasBalloon
    {
      get { return (balloonType != BalloonType.NONE); }
    }


    public bool isLimited
    {
      get { return (balloonType == BalloonType.LIMITED); }
    }

    public bool isPositive
    {
      get { return (balloonType == BalloonType.POSITIVE); }
    }

    public bool isNegative
    {
      get { return (balloonType == BalloonType.NEGATIVE); }
    }

    public bool isNeutral
    {
      get { return (balloonType == BalloonType.NEUTRAL); }
    }

    public bool isPositiveMission
    {
      get { return (balloonType == BalloonType.MISSION_POSITIVE); }
    }

    public bool isNegativeMission
    {
      get { return (balloonType == BalloonType.MISSION_NEGATIVE); }
    }

    public bool isPresent
    {
      get { return (balloonType == BalloonType.PRESENT); }
    }

    /// <summary>
    /// HUNT counts as travel too, so a hunt balloon uses the travel panel and OnOK emits TRAVEL for
    /// it.
    /// </summary>
    public bool isTravel
    {
      get { return (balloonType == BalloonType.TRAVEL || balloonType == BalloonType.HUNT); }
    }

    public bool isHunt
    {
      get { return (balloonType == BalloonType.HUNT); }
    }

    /// <summary>
    /// Reads the model type directly rather than balloonType, so it also covers CHESHIRE_HUNT_HELP,
    /// which classifies as HELP.
    /// </summary>
    public virtual bool isCheshireHunt
    {
        get { return m_model != null && (m_model.type == FeelingType.CHESHIRE_HUNT || m_model.type == FeelingType.CHESHIRE_HUNT_HELP); }
    }

    public bool isClear
    {
      get { return (balloonType == BalloonType.CLEAR); }
    }

    public bool isHelp
    {
      get { return (balloonType == BalloonType.HELP); }
    }

    public bool isHappening
    {
      get { return (balloonType == BalloonType.HAPPENING); }
    }

   /// <summary>
   /// Also reads the raw type, telling the two happening types apart although both classify as
   /// HAPPENING.
   /// </summary>
   public bool isGreatHappening
    {
      get { return (m_model.type == FeelingType.HAPPENING2); }
    }

    public bool isBattle
    {
      get { return (balloonType == BalloonType.BATTLE); }
    }

    public bool isDrifting0
    {
      get { return (balloonType == BalloonType.DRIFTING0); }
    }

    public bool isDrifting1
    {
      get { return (balloonType == BalloonType.DRIFTING1); }
    }

    public bool isDrifting2
    {
      get { return (balloonType == BalloonType.DRIFTING2); }
    }
    




    /// <summary>
    /// Groups balloon types into panels: BATTLE, the drifting types and NONE fall into none of
    /// these groups.
    /// </summary>
    public bool isPositivePanel
    {
      get { return (isPositive || isPositiveMission || isHappening || isLimited); }
    }

    public bool isNegativePanel
    {
      get { return (isNegative || isNegativeMission); }
    }

    public bool isNeutralPanel
    {
      get { return isNeutral; }
    }

    public bool isRewardPanel
    {
      get { return (isClear || isPresent); }
    }

    public bool isTravelPanel
    {
      get { return (isTravel); }
    }

    public bool isHelpPanel
    {
      get { return (isHelp); }
    }

    /// <summary>
    /// Only the first reward is shown; with no rewards the icon is null.
    /// </summary>
    public SpriteRepresentation rewardIcon
    {
      get {
        if (m_model.rewards != null && m_model.rewards.Count > 0) {                     
          var reward = m_model.rewards[0];                                              
          return reward.GetIcon();                                        
        } else {
          return null;
        }
      }
    }

    /// <summary>
    /// The amount is taken from the first reward and computed for currentUser, while GetReward
    /// applies rewards to loginUser.
    /// </summary>
    public int rewardAmount
    {
      get {
        if (m_model.rewards != null && m_model.rewards.Count > 0) {                     
          return m_model.rewards[0].GetAmount(GridFacade.Instance.currentUser);                                              
        } else {
          return 0;
        }
      }
    }


 
    public string huntIconName
    {
      get {return isCheshireHunt ? "CB_UI_Icon_Cat01_B_001" : "CB_UI_Icon_Cat01_A_001";}
    }

    /// <summary>
    /// Starts at 0, becomes 1 in OpenDetail and 2 in OnClose.
    /// </summary>
    public int panelState { get; set; }


    public bool showDetail
    {
      get { return m_showDetail; }
    }

    public bool showBalloon
    {
      get { return m_showBalloon; }
    }


    /// <summary>
    /// Does nothing while the COLLECT_MOB feature entry is false.
    /// </summary>
    public virtual void OnBalloon()
    {
      if (!(bool)GridFacade.Instance.features[FeatureType.COLLECT_MOB]) {
        return;
      }
      MobController.I.Emit(m_mob.GetComponent<Mob>(), MobController.MobEvent.Type.OPEN_BALLOON);

      OpenDetail();
    }

    /// <summary>
    /// isTravel and isHelp come from different balloon types, so one call emits at most one event.
    /// </summary>
    public virtual void OnOK()
    {
      if (isTravel) {
        MobController.I.Emit(m_mob.GetComponent<Mob>(), MobController.MobEvent.Type.TRAVEL);
      }
      if (isHelp) {
        MobController.I.Emit(m_mob.GetComponent<Mob>(), MobController.MobEvent.Type.HUNT_HELP);


      }
    }







    /// <summary>
    /// Protected so the mission subclass can delay it behind a camera move. SetDirty comes last so
    /// bindings see the final flags.
    /// </summary>
    protected void OpenDetail()
    {
      m_showDetail = true;
      m_showBalloon = false;
      panelState = 1;

      if (!string.IsNullOrEmpty(m_model.soundName)) {
        SoundManager.Instance.PlaySE(m_model.soundName);
      }

      // Held until OnClose or Dispose calls UnlockAll.
      m_lockerControllers.Lock(Main.Instance.eventQueue);

      GetReward();

      SetDirty();
    }

    public void GetReward()
    {
      if (isHappening) {
        // Counts happenings from 1: HAPPENING1 gives ID 1, and later types count up from its enum
        // value.
        int happeningID = (int)model.type - (int)FeelingType.HAPPENING1 + 1;
        UserModel loginUser = GridFacade.Instance.loginUser;
        loginUser.CompleteInnerAreaHappening(happeningID);
        GameObject logoInstance = UnityUtils.Instantiate<GameObject>(Resources.Load(model.type == FeelingType.HAPPENING1 ? "Logo/logo_thankyou" : "Logo/logo_Great"));
        // Placed 2000 units along Vector3.back from the mob and destroyed after 10 seconds.
        logoInstance.transform.position = m_mob.transform.position + Vector3.back * 2000f;
        logoInstance.transform.localRotation = Quaternion.identity;
        logoInstance.transform.localScale = Vector3.one;
        Object.Destroy(logoInstance, 10f);
        SoundManager.Instance.PlaySE("055_e_build_ex_pop");
      }


      if (m_model.rewards != null && m_model.rewards.Count > 0) {
        bool isMulti = Session.current.isMulti;
        // Captured before the request so the callback's effects start where the mob stood when
        // tapped.
        var pos = m_mob.transform.position;
        // Stays -1 for ordinary mobs. For matryoshka mobs the type is capped at 2: type 3 sends
        // itemKind 2 with itemNumOffset 2, and type 1 sends 1 with offset 0.
        int itemKind = -1;
        int itemNumOffset = 0;
        if (m_mob.def.isMatryoshka) {
          itemKind = m_mob.matryoshkaType;
          if (itemKind > 2) {
            itemKind = 2;
          }
          if (m_mob.matryoshkaType == 3) {
            itemNumOffset = 2;
            ////+2してもらうのは、マトリョーシカの完成品をゲットしたときだけ
          }
        }

        // The callback works from the server's responseModel.rewards, not m_model.rewards.
        HttpManager.I.MessageReward(m_model.id, isMulti, itemKind, itemNumOffset, (RewardWithEventModel responseModel) =>
                                                         {
                                                           var userModel = GridFacade.Instance.loginUser;

                                                           // エフェクトの表示
                                                           foreach (var reward in responseModel.rewards) {
                                                             if (reward is CoinReward) {
                                                               ExpStarController.I.AddCoinStar(pos, 3);
                                                               CollectCoinEffect.I.ShotCoin(pos, (reward as CoinReward).GetAmount(userModel));

                                                             } else if (reward is BattlePointReward) {
                                                               ExpStarController.I.AddBattlePointStar(pos, Vector3.zero, 1);
                                                               CollectCoinEffect.I.ShotBattlePoint(pos, reward.GetAmount(userModel));
                                                             } else if (reward is ItemReward) {
                                                               var itemReward = reward as ItemReward;
                                                               // Checks whether the inventory can accept the
                                                               // amount; the negated result is passed to the star
                                                               // effect.
                                                               bool enableAdd = userModel.items.Addable(itemReward.item, (uint)itemReward.GetAmount(userModel));

                                                               SoundManager.I.PlaySE("035_e_rareitem_drop");
                                                               ExpStarController.I.AddNormalProduceStar(pos, 1, itemReward.item.id, true, false, !enableAdd, false, m_mob.def.isMatryoshka);
                                                               //マトリョーシカの場合は、ribon2個目のときのみ、アイテム演出させる。大きいやつをコマの中に出す演出。
                                                               if (!m_mob.def.isMatryoshka || (m_mob.def.isMatryoshka && itemNumOffset == 2)) {
                                                                 CollectCoinEffect.I.ShotItem(pos, new ItemModel(itemReward.item, (int)itemReward.value));
                                                               }
                                                             }

                                                           }

                                                           // ユーザーのWalletに反映
                                                           foreach (var reward in responseModel.rewards) {
                                                             reward.Apply(userModel);
                                                           }


                                                           userModel.SocialMobTapNotify(m_mob.def, responseModel.rewards);
                                                         });
      }



    }


    /// <summary>
    /// Without an open detail this does nothing, so repeated calls neither emit CLOSE_BALLOON twice
    /// nor unlock twice.
    /// </summary>
    public virtual void OnClose()
    {
      if (m_showDetail) {
        MobController.I.Emit(m_mob.GetComponent<Mob>(), MobController.MobEvent.Type.CLOSE_BALLOON);

        m_showDetail = false;
        panelState = 2;
        m_lockerControllers.UnlockAll();

        SetDirty();
      }
    }

    /// <summary>
    /// Releases held locks only; unlike OnClose it emits no event and does not call SetDirty.
    /// </summary>
    public override void Dispose()
    {
      if (m_showDetail) {
        m_lockerControllers.UnlockAll();
      }
    }
  }
}
