/*
 * Tutorial steps built around a goldmine surprise. The create step sends a CreateSurprise request
 * and stores the returned model with Session.current.SetSurprize. Two coroutine waits poll
 * Session.current.surpriseObject each frame until it appears or disappears. A spotlight step zooms
 * the camera and points at the mine, and a check step clears the tutorial when a surprise object
 * already exists. The wait, spotlight and check steps all read surpriseObject, so the waits finish
 * only once something else sets or clears it.
 */
using UnityEngine;
using System.Collections;

using President.Grid;
using President.Models;
using President.Models.Apis;
using President.Tweening;
using President.Views;
 
using Timers = System.Timers;

namespace President.Tutorial.Defs
{
    [Describe("サプライズ/金脈を発生させる")]
    [SubClass(TutorialInstructionType.CREATE_GOLDMINE)]
	public class GoldmineInstruction : TutorialInstruction
    {
		/// <summary>
		/// The request is sent with a timer value of 1. On error, an alert is shown and its
		/// callback calls Execute again, so the request is retried each time the alert's callback
		/// runs. On success, the returned model goes to SetSurprize.
		/// </summary>
		public override void Execute(TutorialController controller)
        {
			var timer = 1;
			var create = new CreateSurprise(timer);
			create.Request((Error e, SurpriseModel model) => {
				if (e.hasError) {
					GameUI.Instance.ShowAlertDialog(e, () => Execute(controller));
					return;
				}
				Session.current.SetSurprize(model);
			});
        }
    }

    [Describe("サプライズ/金脈が発生するまで待機")]
    [SubClass(TutorialInstructionType.WAIT_FOR_CREATE_GOLDMINE)]
    public class WaitForCreateGoldmineInstruction : WaitableInstruction
    {
        /// <summary>
        /// Yields once per frame while the session has no surpriseObject. It ends on the first
        /// frame one is found, or at once if one already exists.
        /// </summary>
        public override IEnumerator Wait()
        {
            while (Session.current.surpriseObject == null)
            {
                yield return 0;
            }
        }
    }
    
    [Describe("サプライズ/金脈がなくなるまで待機")]
    [SubClass(TutorialInstructionType.WAIT_FOR_DELETE_GOLDMINE)]
    public class WaitForDeleteGoldmineInstruction : WaitableInstruction
    {
        /// <summary>
        /// Mirror of the wait above: it keeps yielding per frame while surpriseObject is set and
        /// ends as soon as it is null.
        /// </summary>
        public override IEnumerator Wait()
        {
            while (Session.current.surpriseObject != null)
            {
                yield return 0;
            }
        }
    }

    [Describe("サプライズ/金脈のNPCモブ発生フラグをTRUEにする")]
    [SubClass(TutorialInstructionType.START_CREATE_NPC_MOB)]
    public class StartCreateNpcMobInstruction : TutorialInstruction
    {    
        public override void Execute(TutorialController controller)
        {
        }
    }
    
    [Describe("サプライズ/金脈のNPCモブ発生フラグをFALSEにする")]
    [SubClass(TutorialInstructionType.STOP_CREATE_NPC_MOB)]
    public class StopCreateNpcMobInstruction : TutorialInstruction
    {    
        public override void Execute(TutorialController controller)
        {
        }
    }

    [SubClass(TutorialInstructionType.SPOTLIGHT_GOLDMINE)]
    [Describe("スポットライト/金脈")]
    public class SpotLightSurpriseInstruction : SpotlightInstruction
    {
		/// <summary>
		/// Optional flag. When true, Execute still zooms but skips moving the camera to the mine.
		/// </summary>
		[SerializableField("dontMoveCamera")][Optional]
		bool m_dontMoveCamera;

		public override Vector2 GetDefaultOffset()
		{
			return new Vector2(0, 20);
		}

		public override UnityEngine.Vector2 GetDefaultSize()
		{
			return new Vector2(200, 200);
		}

		/// <summary>
		/// The mine position is read before anything moves. The zoom to 240 over 0.5 and
		/// base.Execute always run; the move over 0.8 with ease-out-quad is skipped when
		/// m_dontMoveCamera is true.
		/// </summary>
		public override void Execute(TutorialController controller)
		{
			var minerPosition = GetMinePos();
	        GridCamera.Instance.ZoomTo(240, 0.5f);
			
			base.Execute(controller);

			if(!m_dontMoveCamera) {
				GridCamera.Instance.MoveToGrid(minerPosition, 0.8f, Methods.easeOutQuad);
			}
		}

		/// <summary>
		/// Goes grid to world, then to screen through the grid camera, then back to a world point
		/// of the UI camera, so the spotlight sits over the mine in UI space. The Vector3 is
		/// narrowed to Vector2 on return.
		/// </summary>
		public override Vector2 GetPosition()
		{			
			var minerPosition = GetMinePos();

			var posInScreen = GridCamera.Instance.WorldToScreen(GridFacade.GridToWorld(minerPosition));
			var position = UICamera.Instance.mainCamera.camera.ScreenToWorldPoint (posInScreen);
			
			return position;
		}

		/// <summary>
		/// Casts surpriseObject to SurpriseGoldMine, so a goldmine surprise must be present. The
		/// position is offset by 1.5 on x and y, for example (10, 4, 0) becomes (11.5, 5.5, 0).
		/// </summary>
		Vector3 GetMinePos()
		{
				var surprise = (SurpriseGoldMine)Session.current.surpriseObject;
				var minerPosition = surprise.GetPosition(Session.current.surprise.position);
				
				minerPosition += new Vector3(1.5f, 1.5f, 0f);
				return minerPosition;
		}

    }

    [SubClass(TutorialInstructionType.CHECK_GOLDMINE_AND_FINISH_INSTRUCTION)]
	[Describe("サプライズ/金脈が発生していたらインストラクションを終了させる")]
    public class CheckGoldMineInstrucion : TutorialInstruction
    {
        /// <summary>
        /// Clears through the singleton TutorialController.Instance when a surprise object exists;
        /// otherwise nothing happens.
        /// </summary>
        public override void Execute(TutorialController controller)
        {
            if(Session.current.surpriseObject != null){
                TutorialController.Instance.ClearTutorial();
            }
        }
    }
}
