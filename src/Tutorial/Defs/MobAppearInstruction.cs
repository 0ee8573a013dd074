/*
 * Tutorial steps for mobs on the grid, built on MobInstruction, which resolves its configured
 * MobDef and finds a live mob with that def on each access. The steps add a mob at a matching
 * building, remove one or all mobs, arm a one-shot reward effect on the next tap, and wait for a
 * balloon to open or close. The opening wait also zooms the camera to the mob and follows it.
 * Waiting steps subscribe to MobController.OnEvent and filter events by def.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using President.Grid;
using President.Models;

namespace President.Tutorial.Defs
{
  /// <summary>
  /// モブインストラクションの基本
  /// </summary>
  public class MobInstruction : TutorialInstruction
  {
    [SerializableField("mobId")]
    [Optional]
    protected Def<Models.Defs.MobDef>.Ref m_mob;

    public Models.Defs.MobDef def
    {
      get
      {
        // m_mob is optional, so a missing reference gives a null def.
        return m_mob == null ? null : m_mob.Value;
      }
    }

    /// <summary>
    /// 今見えているモブを返す
    /// </summary>
    public Grid.Mob mob
    {
      get
      {
        // Looked up again on every access, so it becomes null once the mob is removed; with
        // several mobs of one def, the first in MobController's list is returned.
        return MobController.I.mobs.FirstOrDefault(x => x.def == this.def);
      }
    }

    public override void Execute(TutorialController controller)
    {
    }
  }

  /// <summary>
  /// モブの出現
  /// </summary>
  [SubClass(TutorialInstructionType.ADD_MOB)]
  [Describe("モブ/モブ出現")]
  public class AddMobInstruction : MobInstruction
  {
    [SerializableField("start")]
    BuildingMatcher m_matcher;

    [SerializableField("animate", "メッセージをアニメーションさせる")]
    bool m_animate;

    public override void Execute(TutorialController controller)
    {
      // Falls back to the first building when none matches; First throws if the grid has no
      // buildings.
      var startPoint =
        SingletonBehaviour<GridFacade>.Instance.buildings.FirstOrDefault(x => m_matcher.Match(x.buildingModel))
        ?? SingletonBehaviour<GridFacade>.Instance.buildings.First();

      var mobCon = MobController.I;

      var defs = new List<Models.Defs.MobDef>();
      defs.Add(this.def);

      mobCon.AddMob(defs, startPoint.buildingModel);
    }

    public override IEnumerator Wait()
    {
      if (m_animate)
      {
        // モブが見つからなければ1フレーム待つ
        if (this.mob == null)
        {
          yield return 0;
        }

        if (this.mob.mobMessage != null)
        {
          // Plays only animations whose own GameObject is active.
          foreach (Animation anim in this.mob.mobMessage.GetComponentsInChildren<Animation>())
          {
            if (anim.gameObject.activeSelf)
            {
              anim.Play();
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// モブの削除
  /// </summary>
  [Describe("モブ/モブ削除")]
  [SubClass(TutorialInstructionType.REMOVE_MOB)]
  public class RemoveMobInstruction : MobInstruction
  {
    [SerializableField("deleteAll", "全てのモブを消す")]
    bool m_deleteAll;

    public override void Execute(TutorialController controller)
    {
      if (m_deleteAll)
      {
        MobController.I.RemoveAllMob();
      }
      else if (this.mob != null)
      {
        MobController.I.RemoveMob(mob);
      }
    }
  }

  /// <summary>
  /// モブタップ時のBP演出セット
  /// </summary>
  [Describe("モブ/タップされたらBP獲得演出を出すように設定")]
  [SubClass(TutorialInstructionType.MOB_TAP_REWARD_EFFECT)]
  public class MobTapRewardEffectInstruction : MobInstruction
  {
    [SerializableField("count")]
    int m_count;

    public override void Execute(TutorialController controller)
    {
      var user = Session.current.user;
      // This position is captured now for the coin effect, while the star effect uses the mob's
      // transform at tap time.
      var starEmitPos = mob.transform.position;
      Action<MobController.MobEvent> handler = null;

      handler = (e) =>
      {
        if (e.mob.def == this.def && (e.type == MobController.MobEvent.Type.TAP))
        {
          ExpStarController.I.AddBattlePointStar(mob.transform, Vector3.zero, 1);
          CollectCoinEffect.I.ShotBattlePoint(starEmitPos, m_count);

          // Unsubscribes itself after the first matching tap, so the reward plays once; handler is
          // declared before the lambda so the lambda can refer to it.
          MobController.I.OnEvent -= handler;
        }
      };

      MobController.I.OnEvent += handler;
    }
  }

  /// <summary>
  /// モブタップを待つ
  /// </summary>
  [Describe("待機/モブのタップを待つ（その間モブにズーム）")]
  [SubClass(TutorialInstructionType.WAIT_FOR_OPEN_MOB_BALLOON)]
  public class WaitForMobBalloon : MobInstruction
  {
    [SerializableField("offsetX")]
    int m_x;

    [SerializableField("offsetY")]
    int m_y;

    [SerializableField("duration")]
    float m_duration = 1f;

    [SerializableField("zoom")]
    float m_zoom = 200f;

    public override IEnumerator Wait()
    {
      // モブが見つかるまで待つ
      while (this.mob == null)
      {
        yield return 0;
      }

      var pos = mob.transform.position;

      var camera = SingletonBehaviour<GridCamera>.Instance;
      // Move and zoom are eased over m_duration, and the offsets shift the target: a mob at (100,
      // 50) with offsets (0, 20) centers the camera on (100, 70).
      camera.MoveTo(new Vector2(pos.x + m_x, pos.y + m_y), m_duration, Tweening.Methods.easeInOutQuad);
      camera.ZoomTo(m_zoom, m_duration);

      bool finished = false;

      Action<MobController.MobEvent> handler = (e) =>
      {
        if (e.mob.def == this.def)
        {
          if (e.type == MobController.MobEvent.Type.LONG_TAP || e.type == MobController.MobEvent.Type.TAP)
          {
            finished = true;
          }
        }
      };

      MobController.I.OnEvent += handler;

      // During the initial tween, a tap or long tap on this mob ends the step at once.
      float startAt = Time.time;
      while (Time.time - startAt < m_duration)
      {
        if (finished)
        {
          yield break;
        }

        yield return 0;
      }

      // After the tween, the camera follows the mob each frame without easing until the mob is
      // tapped; if the mob is gone, the camera stays where it is.
      while (!finished)
      {
        // モブを追跡
        if (mob != null)
        {
          pos = mob.transform.position;
          camera.MoveTo(new Vector2(pos.x + m_x, pos.y + m_y));
        }

        yield return 0;
      }


      // 完了
      MobController.I.OnEvent -= handler;
    }
  }

  /// <summary>
  /// モブバルーンを閉じまで待つ
  /// </summary>
  [Describe("待機/モブのバルーンが閉じるのを待つ")]
  [SubClass(TutorialInstructionType.WAIT_FOR_CLOSE_MOB_BALLOON)]
  public class WaitForCloseMobBalloon : MobInstruction
  {
    public override IEnumerator Wait()
    {
      // Finishes on the next CLOSE_BALLOON event for this def; events raised before Wait starts
      // are not seen.
      bool finished = false;

      Action<MobController.MobEvent> handler = (e) =>
      {
        if (e.mob.def == this.def && (e.type == MobController.MobEvent.Type.CLOSE_BALLOON))
        {
          finished = true;
        }
      };
      MobController.I.OnEvent += handler;

      while (!finished)
      {
        yield return 0;
      }

      // 完了
      MobController.I.OnEvent -= handler;
    }
  }

  /// <summary>
  /// 何もしないInstruction
  /// </summary>
  [SubClass(TutorialInstructionType.NOTHING)]
  [Describe("何もしない")]
  public class NothingInstruction : TutorialInstruction
  {
    public override void Execute(TutorialController controller)
    {
    }
  }
}
