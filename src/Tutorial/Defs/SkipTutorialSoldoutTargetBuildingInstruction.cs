/*
 * Looks up the building definition by id and asks how many the user can still buy. When none can
 * be bought, it clears the tutorial and finishes every executing scene, emitting FINISH_SCENE for
 * each.
 */
using President.Grid;
using President.Views;
using System.Collections;
using System.Linq;
using President.Models;
using President.Models.Defs;
using UnityEngine;

namespace President.Tutorial.Defs
{
	[Describe("システム/特定の建物が購入できなかったらチュートリアルを終了させる")]
	[SubClass(TutorialInstructionType.SKIP_TUTORIAL_SOLDOUT_TARGET_BUILDING)]
	public class SkipTutorialSoldoutTargetBuildingInstruction : TutorialInstruction
	{
		[SerializableField("buildingId")]
		private int m_id;

		public SkipTutorialSoldoutTargetBuildingInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			var release = Def<BuildingDef>.Get(m_id);
			var user = Session.current.user;
			
			var num = user.GetBuyableNum(release, Session.current, null);
			// A count of 0, or any negative result, triggers the teardown; 1 or more leaves the
			// tutorial running.
			if(num <= 0)
			{
				TutorialController.Instance.ClearTutorial();
				// Scenes are collected into a list before removal so the loop is not walking
				// executingScenes while it changes.
				foreach(var scene in user.executingScenes.Select(x => Def<SceneDef>.Get(x)).ToList())
				{
					user.executingScenes.Remove(scene.id);
					user.SceneFinish(scene);
					user.Emit(UserModel.EventType.FINISH_SCENE, scene);
				}
			}
		}

		public override IEnumerator Wait()
		{
			yield return 0;
		}
	}
}
