/*
 * Tutorial step that makes a given NPC user start a building at the first free cell inside a
 * configured area, then marks that building as protected from NPCs.
 */
using System;
using System.Collections.Generic;
using President.Models;

namespace President.Tutorial.Defs
{
  //
  // NPCがぴったりのところに建物を建てる
  //
  [SubClass(TutorialInstructionType.NPC_BUILD)]
  [Describe("NPC/建物を建てさせる")]
  public class NpcBuildInstruction : TutorialInstruction
  {
    [SerializableField("userId", "ユーザId")]
    Users.Ref m_user;
    [SerializableField("storeId", "建物のストアID")]
    Def<Models.Defs.StoreBuildingDef>.Ref m_store;
    [SerializableField("area", "範囲")]
    RectArea m_area;

    public override void Execute(TutorialController controller)
    {
      // プロットをする建物の定義
      var def = m_store.Value.building;
      var buildingModels = new List<IBuildingModel>() { new Grid.TemporaryBuildingModel(def.defaultParam) };

      BuildingModel model = null;
      var user = Session.current.RetrieveUser(m_user.id);

      // Indices 25 to 74 taken modulo 50 scan each axis from 25 to 49 and then 0 to 24 (i = 60
      // gives x = 10); the first placeable point wins.
      for (int i = 25; i < 75; ++i)
      {
        for (int j = 25; j < 75; ++j)
        {
          var point = new UnityEngine.Vector2(i % 50, j % 50);
          if (!m_area.Contains(point))
          {
            continue;
          }

          if (facade.IsPlacable( new RectArea(point , def.shape), buildingModels, false, false))
          {
            // Started at no price; the step returns after this first placement and does nothing if
            // no point in the area fits.
            var result = user.Execute(new StartBuildingAction(PriceModel.Empty, m_store.Value, (int)point.x, (int)point.y, false, true));
            result.generatedModel.GetValue(Session.current.buildings).protectFromNpc = true;
            return;
          }
        }
      }
    }
  }
}
