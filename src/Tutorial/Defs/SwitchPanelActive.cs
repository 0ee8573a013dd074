/*
 * Tutorial steps for panels managed by PanelManager. The show and hide waits finish when a
 * matching show or hide event arrives for a panel whose name starts with the target. They also
 * finish when PanelManager reports the target present or absent, which is checked each frame.
 * SwitchPanelActiveInstruction hides a panel's active direct children and records them in the
 * controller's activePanelObjects, then later re-shows only the recorded children.
 * ShowPanelInstruction asks the controller to show a panel by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using President.Grid;
using President.Models;
using President.ViewModels;

using PanelManager = President.Views.PanelManager;

namespace President.Tutorial.Defs
{
  /// <summary>
  /// パネルをアクティブにするしないを切り替える
  /// </summary>
  public abstract class PanelInstruction : TutorialInstruction
  {
    [SerializableField("target")]
    protected string m_target;

    public PanelInstruction()
    {
    }

    public PanelInstruction(string target) : base()
    {
      m_target = target;
    }

    public override void Execute(TutorialController controller)
    {
    }
  }

  /// <summary>
  /// 特定のパネルが表示されるまで待つ
  /// </summary>
  [Describe("待機/パネルが表示されるのを待つ")]
  [SubClass(TutorialInstructionType.WAIT_FOR_PANEL_SHOW)]
  public class WaitForPanelShowInstruction : PanelInstruction
  {
    public WaitForPanelShowInstruction()
    {
    }

    public WaitForPanelShowInstruction(string name) : base(name)
    {
    }

    public override IEnumerator Wait()
    {
      bool finished = false;

      Action<Panel> handler = (p) =>
      {
        // Prefix match: target "Build" also matches a panel named "BuildConfirm".
        if (p.name.StartsWith(m_target))
        {
          finished = true;
        }
      };

      var panels = SingletonBehaviour<PanelManager>.Instance;
      panels.OnPanelShow += handler;

      // Checking HasPanel as well ends the wait at once when the panel is already showing before
      // Wait starts.
      while (!finished && !panels.HasPanel(m_target))
      {
        yield return 0;
      }

      panels.OnPanelShow -= handler;
    }
  }

  /// <summary>
  /// 特定のパネルがとじられるまで待つ
  /// </summary>
  [SubClass(TutorialInstructionType.WAIT_FOR_PANEL_HIDE)]
  [Describe("待機/パネルが閉じられるのを待つ")]
  public class WaitForPanelHideInstruction : PanelInstruction
  {
    public WaitForPanelHideInstruction()
    {
    }

    public WaitForPanelHideInstruction(string name) : base(name)
    {
    }

    public override IEnumerator Wait()
    {
      bool finished = false;

      Action<Panel> handler = (p) =>
      {
        if (p.name.StartsWith(m_target))
        {
          finished = true;
        }
      };

      var panels = SingletonBehaviour<PanelManager>.Instance;
      panels.OnPanelHide += handler;

      // Ends immediately if the panel is already absent.
      while (!finished && panels.HasPanel(m_target))
      {
        yield return 0;
      }

      panels.OnPanelHide -= handler;
    }
  }

  /// <summary>
  /// 特定のパネルをアクティブにするしないを切り替える
  /// </summary>
  [Describe("UI/パネルのアクティブ・非アクティブを切り替え")]
  [SubClass(TutorialInstructionType.SWITCH_PANEL_ACTIVE)]
  public class SwitchPanelActiveInstruction : TutorialInstruction
  {
    [SerializableField("panelName")]
    string panelName;

    [SerializableField("active")]
    bool active;

    public override void Execute(TutorialController controller)
    {
      var panel = SingletonBehaviour<PanelManager>.Instance.GetPanel(panelName);
      if (panel != null)
      {
        // Only direct children are toggled, not the panel object itself.
        foreach (Transform child in panel.transform)
        {
          var go = child.gameObject;

          if (active)
          {
            // Reactivates only children that a deactivate step recorded, so children hidden for
            // other reasons stay hidden.
            if (controller.activePanelObjects.Any(x => x == go))
            {
              controller.activePanelObjects.Remove(go);
              go.SetActive(true);
            }
          }
          else
          {
            // Only children that are active now are recorded, so a second deactivate does not
            // record a child twice.
            if (go.activeSelf)
            {
              controller.activePanelObjects.Add(go);
              go.SetActive(false);
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// パネルを表示する
  /// </summary>
  [Describe("UI/パネルを表示")]
  [SubClass(TutorialInstructionType.PANEL_SHOW)]
  public class ShowPanelInstruction : TutorialInstruction
  {
    [SerializableField("panelName")]
    string panelName;

    public override void Execute(TutorialController controller)
    {
      controller.ShowPanel(panelName);
    }
  }
}
