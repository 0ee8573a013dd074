/*
 * Paired tutorial steps that add and later remove a filter keyed "default" on the GUIEventQueue
 * singleton at this instruction's permission level.
 */
using UnityEngine;

using President.App;
using President.Models;

using President.Views;

using President.ViewModels;


using President.Grid;

namespace President.Tutorial.Defs
{
  /// <summary>
  /// GUIEventQueueをロック
  /// </summary>
  [Describe("UI/GUIEventQueueをロック")]
  [SubClass(TutorialInstructionType.STOP_LEVEL_UP)]
  public class StopLevelUpInstructions : TutorialInstruction
  {
    public override void Execute(TutorialController controller)
    {
      SingletonBehaviour<GUIEventQueue>.Instance.SetFilter(permissionLevel, "default");
    }
  }

  /// <summary>
  /// GUIEventQueueをアンロック
  /// </summary>
  [Describe("UI/GUIEventQueueをアンロック")]
  [SubClass(TutorialInstructionType.OPEN_LEVEL_UP)]
  public class OpenLevelUpInstructions : TutorialInstruction
  {
    public override void Execute(TutorialController controller)
    {
      // Uses the same level and key as the stop step.
      SingletonBehaviour<GUIEventQueue>.Instance.RemoveFilter(permissionLevel, "default");
    }
  }
}
