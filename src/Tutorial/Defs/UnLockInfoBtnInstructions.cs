/*
 * Tutorial step that finds the transform marked "TutorialItem" and, if it sits under a PanelBuild,
 * calls tutorialInfoLocker on that panel with the configured store building definition; otherwise
 * it does nothing.
 */
using UnityEngine;
using President.Models;
using President.Models.Apis;
using President.Views;
using President.Grid;

namespace President.Tutorial.Defs
{
  [Describe("UI/Infoボタンをロックする")]
  [SubClass(TutorialInstructionType.UNLOCK_INFO_BTN)]
  public class UnLockInfoBtnInstructions : TutorialInstruction
  {
    [SerializableField("storeID")]
    Def<Models.Defs.StoreBuildingDef>.Ref m_storeID;

    public override void Execute(TutorialController controller)
    {
      if (TransformMarker.Retrieve("TutorialItem") != null)
      { 
        Transform name = TransformMarker.Retrieve("TutorialItem").myTransform;

        //親にPanelBuildがなかったら
        if (name.GetComponentInParent<PanelBuild>() == null)
          return;

        PanelBuild parentPanelBuild = name.GetComponentInParent<PanelBuild>();

        parentPanelBuild.GetComponent<PanelBuild>().tutorialInfoLocker(this.m_storeID.Value);
      }
    }
  }
}
