/*
 * A building handler that runs the promotion state machine. Initialize prepares three button
 * holders (complete, rank-up and level-up) and enters WaitingState. Every building update is then
 * forwarded to the current state's Dispatch. All three buttons share one handler field, so the
 * most recent Show call decides what a tap does. States use StartWait and StopWait to run and
 * cancel coroutines on this component. Releasing the handler leaves the current state and hides
 * every button.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

using President.Models;
using President.Models.Defs;
using Message;
using President.App;

using Parameters = President.Grid.PromotionController.Params;

using State = President.Grid.PromotionControllerStates.Base;

namespace President.Grid
{

	/// <summary>
	/// Promotion building.
	/// 変数の状態から推測出来る、建物の状態を表現したステートマシンだよ
	/// プレイヤーのアクションによる状態変化とかはやってないよ
	/// </summary>
	public class PromotionController : BuildingHandler, IHasStateHolder
	{
		/// <summary>
		/// Inspector-set prefabs for the three buttons, read through
		/// parameters.promotionController.
		/// </summary>
		[System.Serializable]
		public class Params
		{
			[SerializeField]
			public GameObject completeButton;

			[SerializeField]
			public GameObject rankupButton;

			[SerializeField]
			public GameObject levelupButton;
		}

		private PrefabHolder<GameObject> m_buttonInstance;
		private PrefabHolder<GameObject> m_rankupInstance;
		private PrefabHolder<GameObject> m_levelupInstance;
		private System.Action m_buttonHandler;

		/// <summary>
		/// Holds the current lightweight state and is exposed to state helpers through
		/// IHasStateHolder.
		/// </summary>
		private StateHolder m_stateHolder = new StateHolder();

		IStateHolder IHasStateHolder.GetStateHolder() { return m_stateHolder; }
		/// <summary>
		/// Can be null, as OnDestroy checks before leaving.
		/// </summary>
		public State currentState { get { return this.GetCurrentLState() as State; } }

		// 状態変化を認識させる、外側を見るため。
		private void Dispatch(BuildingModel.EventType type)
		{
			// Requires a current state. The public overload passes NONE so a state can re-check
			// the model without a real event, as Base.Enter does.
			currentState.Dispatch(type);
		}

		public void Dispatch()
		{
			Dispatch(BuildingModel.EventType.NONE);
		}

		/// <summary>
		/// Attached to buildings of the session (its states read them) that have a next level or
		/// any promotion definitions.
		/// </summary>
		public override bool IsCapableFor(IBuildingModel model)
		{
			return model is BuildingModel && (model.buildingParam.GetNext() != null || BuildingPromotionDef.GetAll(model.def).Any());
		}

		public override void Initialize(IBuildingModel model)
		{
			GameObject buttonPrefab = parameters.promotionController.completeButton;

			m_buttonInstance = new PrefabHolder<GameObject>(
				buttonPrefab,
				instance => {
					// Every button calls HandleButton, which runs the callback stored by the most
					// recent Show call.
					instance.GetComponentInChildren<Button>().InjectHandler(HandleButton);
					instance.transform.Setup(building.balloonRoot, new Vector3(0, 0, -100));
				}, null);

			GameObject rankupPrefab = parameters.promotionController.rankupButton;
			m_rankupInstance = new PrefabHolder<GameObject>(
				rankupPrefab,
				instance => {
					instance.GetComponentInChildren<Button>().InjectHandler(HandleButton);
					instance.transform.Setup(building.balloonRoot, new Vector3(0, 0, -100));
				}, null);

			GameObject levelupPrefab = parameters.promotionController.levelupButton;
			m_levelupInstance = new PrefabHolder<GameObject>(
				levelupPrefab,
				instance => {
					instance.GetComponentInChildren<Button>().InjectHandler(HandleButton);
					instance.transform.Setup(building.balloonRoot, new Vector3(0, 0, -100));
				}, null);

			this.LState().Enter<PromotionControllerStates.WaitingState>();
		}

		public override void OnUpdateBuilding(BuildingModel.Event evt)
		{
			Dispatch(evt.type);
		}

		public void CompletePromotion()
		{
			building.PromoteComplete();
		}

		/// <summary >
		/// Raises the button event.
		/// </summary>
		private void HandleButton()
		{
			m_buttonHandler.Invoke();
		}

		public void ShowButton(System.Action callback)
		{
			// Shown only when the building is the owner's, the team's or shared, or in an NPC
			// multiplayer session when it is the owner's or the team's. Otherwise neither the
			// handler nor the button changes.
			if (this.isMineOrTeamsShared || (Session.current.isNpcMulti && isMineOrTeams))
			{
				m_buttonHandler = callback;
				m_buttonInstance.SetActive(true);
			}
		}

		public void HideButton()
		{
			m_buttonInstance.SetActive(false);
		}

		public void ShowRankupButton(System.Action callback)
		{
			if (this.isMineOrTeamsShared || (Session.current.isNpcMulti && isMineOrTeams))
			{
				m_buttonHandler = callback;
				// Unlike the complete button, the rank-up and level-up buttons go through the
				// building's balloon list rather than SetActive.
				building.balloon.AddBalloon(m_rankupInstance, 1);
			}
		}

		public void HideRankupButton()
		{
			building.balloon.RemoveBalloon(m_rankupInstance);
		}

		public void ShowLevelupButton(System.Action callback)
		{
			if (this.isMineOrTeamsShared || (Session.current.isNpcMulti && isMineOrTeams))
			{
				m_buttonHandler = callback;
				building.balloon.AddBalloon(m_levelupInstance, 1);
			}
		}

		public void HideLevelupButton()
		{
			building.balloon.RemoveBalloon(m_levelupInstance);
		}

		public void StartWait (System.Collections.IEnumerator wait)
		{
			// Coroutines run on this component, so StopWait cancels every coroutine on it,
			// including PromotingState's Observe.
			StartCoroutine(wait);
		}

		public void StopWait()
		{
			StopAllCoroutines();
		}

		private void OnDestroy()
		{
			if (currentState != null)
			{
				// Leaving runs the current state's cleanup, such as stopping waits and hiding
				// effects.
				this.LState().Leave();
			}
		}

		protected override void OnReleaseImpl()
		{
			// Release reuses the destroy path, then hides the buttons with SafeSetActive.
			OnDestroy();
			m_buttonInstance.SafeSetActive(false);
			m_rankupInstance.SafeSetActive(false);
			m_levelupInstance.SafeSetActive(false);
		}
	}
}
