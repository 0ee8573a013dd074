/*
 * Tutorial steps that restrict taps inside a panel and later restore them, sharing a static
 * collider list. Locking finds the panel by name, with "GameUI" mapped to the GameUI singleton. It
 * records every collider that was enabled and leaves enabled only those named in the
 * comma-separated target. Unlocking re-enables the recorded colliders and clears the list. A
 * separate step queues a level-up event, then waits until the main state is in-game, the event
 * queue is unlocked and no panel is showing.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using President.App;
using President.App.MainStates;
using President.Models;
using President.Models.Apis;
using President.Views;

namespace President.Tutorial.Defs
{
  /// <summary>
  /// パネル内の特定のUI以外を押せないようにする
  /// </summary>
  [Describe("UI/パネル内の特定のUI以外全て押せないようにする")]
  [SubClass(TutorialInstructionType.LOCK_PANEL_UI)]
  public class LockPanelUI : TutorialInstruction
  {
    [SerializableField("panel")]
    string m_panelName;

    [SerializableField("target")]
    string m_target;

    public override void Execute(TutorialController controller)
    {
      Panel panel = null;
      if (this.m_panelName == "GameUI")
      {
        panel = GameUI.Instance;
      }
      else
      {
        President.Views.PanelManager panelMgr = SingletonBehaviour<PanelManager>.Instance;
        panel = panelMgr.GetPanel(this.m_panelName);
      }

      // Names are split on commas without trimming, so "a, b" gives "a" and " b", and the second
      // would not match a collider named "b".
      var list = m_target.Split(',').ToList();

      if (panel != null)
      {
        // パネル内のコライダーで,
        Collider[] colliderArray = panel.GetComponentsInChildren<Collider>();
        foreach (Collider _ui in colliderArray)
        {
          var ui = _ui; //これやっとかないと後半のコールバックで別インスタンスを見ちゃう

          //設定値を利用して__ui以外をfalseにする
          if (ui.enabled)
          {
            // Only colliders that were enabled before locking are recorded, so colliders that were
            // already disabled stay disabled after unlock.
            PanelUIColliderManager.AddLockUI(ui);
          }

          ui.enabled = list.Any(x => x == ui.name);
        }
      }
    }
  }

  /// <summary>
  /// パネル内のUIをすべて押せるようにする
  /// </summary>
  [SubClass(TutorialInstructionType.UNLOCK_PANEL_UI)]
  [Describe("UI/パネル内のUIすべて押せるようにする")]
  public class UnLockPanelUI : TutorialInstruction
  {
    [SerializableField("panel")]
    string m_panelName;

    public override void Execute(TutorialController controller)
    {
      Panel panel = null;
      if (this.m_panelName == "GameUI")
      {
        panel = GameUI.Instance;
      }
      else
      {
        
        PanelManager manager = SingletonBehaviour<PanelManager>.Instance;
        panel = manager.GetPanel(this.m_panelName);
      }

      if (panel != null)
      {
        // Every recorded collider is re-enabled whichever panel is named; the panel lookup only
        // decides whether this happens. Destroyed colliders compare equal to null and are skipped.
        foreach (Collider _ui in PanelUIColliderManager.GetLockUIList())
        {
          if (_ui != null)
          {
            _ui.enabled = true;
          }
        }
      }

      // The list is cleared even when the panel is not found, so those colliders are no longer
      // recorded.
      PanelUIColliderManager.Reset();
    }
  }

  public class PanelUIColliderManager
  {
    /// <summary>
    /// Shared by all lock steps; repeated locks append without clearing, so one unlock restores
    /// colliders from every earlier lock.
    /// </summary>
    private static List<Collider> UIList = new List<Collider>();

    public static void Reset()
    {
      UIList.Clear();
    }

    public static void AddLockUI(Collider ui)
    {
      UIList.Add(ui);
    }

    public static List<Collider> GetLockUIList()
    {
      return UIList;
    }
  }

  /// <summary>
  /// レベルアップ中のもろもろを待機し、
  /// レベルアップ演出が表示されたことを確認してからチュートリアルを再開します。
  /// </summary>
  [SubClass(TutorialInstructionType.SHOW_LEVEL_UP_PANEL)]
  [Describe("UI/レベルアップのチェックと表示処理")]
  public class ShowLevelUpPanel : TutorialInstruction
  {
    /// <summary>
    /// Set in Execute and read by Wait, so Execute must run first.
    /// </summary>
    TutorialController m_controller;

    public override void Execute(TutorialController controller)
    {
      this.m_controller = controller;

      // たまってるかチェックし、実行
      controller.AddEvent(TutorialEventType.LEVEL_UP);
    }

    public override IEnumerator Wait()
    {
      // たまっていれば1フレーム待つ
      if (m_controller.HasEvent)
      {
        yield return 0;
      }

      // inGameStateになるまで待つ
      while (!(Main.Instance.GetCurrentState() is InGameState))
      {
        yield return 0;
      }

      // EventQueueがあくまで待つ
      while (Main.Instance.eventQueue.IsLocked())
      {
        yield return 0;
      }

      // パネルがあくまで待つ
      while (SingletonBehaviour<PanelManager>.Instance.IsShowing)
      {
        yield return 0;
      }

      // 特に待たない
      DontWait();
    }

    IEnumerator DontWait()
    {
      yield break;
    }
  }
}
