/*
 * If any grid building matches the matcher, it clears the tutorial and finishes every scene the
 * user is executing. Each scene is removed from the executing list, finished and announced with a
 * FINISH_SCENE event.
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
	[Describe("システム/特定の建物が建っていたらチュートリアルを終了させる")]
	[SubClass(TutorialInstructionType.SKIP_TUTORIAL_COMPLETED_TARGET_BUILDING)]
	public class SkipTutorialCompletedTargetBuildingInstruction : TutorialInstruction
	{
		[SerializableField("matcher")]
		private BuildingMatcher m_matcher;

		public SkipTutorialCompletedTargetBuildingInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			var user = Session.current.user;

			// Unlike CheckBuildingInstruction, availability is not checked, so any matching
			// building counts.
			var b = this.facade.buildings.FirstOrDefault(x => m_matcher.Match(x.buildingModel));

			if(b != null)
			{	
				TutorialController.Instance.ClearTutorial();
				// ToList materialises the scene definitions first, so removing ids from
				// executingScenes does not disturb the sequence being walked.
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
			// Yields once so the step waits one frame before the tutorial moves on.
			yield return 0;
		}
	}
}
