/*
 * Starts a tutorial scene given through Setup and hands control back to InGameState right after
 * starting it. The completion callback runs later, whether the tutorial was suspended or finished.
 * Both paths lock the action sender for the scene, clear the controller's current scene and remove
 * the scene from the user's executing set; only a finished scene is marked done and raises
 * FINISH_SCENE.
 */
#define ERROR_LOG_ENABLED
#define LOG_ENABLED
using President.Tutorial;

using President.Grid;
using President.Models;
using President.Models.Defs;

namespace President.App.MainStates
{
	public class StartTutorialState : PlayingState
	{
		Def<SceneDef>.Ref m_scene;
		SceneDef scene {get{return m_scene.Value;}}

		/// <summary>
		/// This state reports that it is not ready for notifications.
		/// </summary>
		public override bool isReadyForNotify => false;

		public void Setup(SceneDef scene)
		{
			m_scene = scene.Reference;
		}

		protected override void EnterImpl()
		{
			SingletonBehaviour<TutorialController>.Instance.ExecuteTutorial(scene.instructions
				, () =>
				{
					// The start callback locks the action sender and records this scene as the one
					// running.
					SingletonBehaviour<TutorialController>.Instance.ActionSenderLocker(true);
					SingletonBehaviour<TutorialController>.Instance.currentScene = this.scene;
				}
				, (suspended) =>
				{
					if(suspended)
					{
						// 途中で中断された
						InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.LockForComplete(scene);
						SingletonBehaviour<TutorialController>.Instance.currentScene = null;
						loginUser.executingScenes.RemoveWhere(x => (x == scene.id));
					}else{
						// チュートリアル終了時
						InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.LockForComplete(scene);
						SingletonBehaviour<TutorialController>.Instance.currentScene = null;
						loginUser.executingScenes.RemoveWhere(x => (x == scene.id));
						loginUser.SceneFinish(scene);
						// シーン完了時のectcalcを行う
						if(Session.current.isFriendView)
						{loginUser.CheckScene(new UserModel.Event(UserModel.EventType.FINISH_SCENE, scene));}
						else
						{loginUser.Emit(UserModel.EventType.FINISH_SCENE, scene);}
					}
				}
			);
			this.Enter<InGameState>();
		}
	}
}
