/*
 * Shows a construction progress bar over a building owned by the current player, or by their team
 * in NPC multiplayer sessions. When the building becomes completable, the bar completes
 * automatically for that owner and is otherwise hidden. Awake sets up the lazily created bar and
 * wires its complete button to __Complete. Initialize must build the BooleanTrigger before
 * TryStart, because Process calls TryToggle, which uses it. Each start stops running coroutines,
 * so Process and ProcessPromote never run together on the one bar.
 */
using UnityEngine;
using System.Collections;
using President.Models;
using System;

namespace President.Grid
{
	public class BuildingBarController : BuildingHandler {
		[Serializable]
		public class Params {
			[SerializeField]
			public BuildingBar buildingBar;
		}
		
		BooleanTrigger m_buttonTrigger;
		PrefabHolder<BuildingBar> m_buildingBarInstance;

		protected void Awake() {
			m_buildingBarInstance = new PrefabHolder<BuildingBar>(
				prefab: parameters.buildingBarController.buildingBar,
				create: instance => {
					instance.Initialize(
						building.balloonRoot,
						offset: new Vector3(0f, 0f, -100f),
						type: BuildingBar.ProgresType.BUILD,
						completeType: BuildingBar.CompleteType.NORMAL
					);
					// The button calls __Complete by name through this GameObject, so a rename
					// must be matched in this string.
					instance.CompleteButton.Receiver = gameObject;
					instance.CompleteButton.Method = "__Complete";
				}
			);
		}

		public override void Initialize(IBuildingModel model) {
			// The trigger forwards its state to ToggleButton, which shows or hides the complete
			// icon.
			m_buttonTrigger = new BooleanTrigger(ToggleButton);
			TryStart();
		}

		void TryStart() {
			// NPC multiplayer sessions also accept team members' buildings; other sessions accept
			// only the player's own.
			if ( Session.current.isNpcMulti ) {
				if ( !isMineOrTeams ) return;
			} else {
				if ( !isMine ) return;
			}
			
			var model = building.model as BuildingModel;
			// Buildings that are already complete or that complete on their own get no bar.
			if ( model != null && !model.completed && !model.completeAutomatically ) {
				StopAllCoroutines();
				StartCoroutine(Process(model));
			}
		}

		IEnumerator Process(BuildingModel model) {
			TryToggle();
			
			m_buildingBarInstance.SetActive(true);
			var bar = m_buildingBarInstance.instance;
			bar.ProgressBar.gameObject.SetActiveWeak(true);
			bar.CompleteIcon.SetActiveWeak(false);
			
			// Polled every frame, with Total re-read in case needTime changes. Example: needTime
			// 120s with 30s elapsed fills the bar to 30/120.
			while ( !model.isCompletable ) {
				bar.Progress.Total = model.needTime.TotalSeconds;
				bar.Progress.Current = model.timeElapsedForCompletion.TotalSeconds;
				bar.Progress.UpdateProgress();
				yield return 0;
			}

			building.buildingModel.Emit(BuildingModel.EventType.COMPLETABLE);

			if ( model.user.IsSameUser(facade.currentUser) || (Session.current.isNpcMulti && model.user.IsSameUserOrTeam(facade.currentUser)) ) {	// 自分の作った施設を開始した時だけは、勝手に完成へ
				m_buildingBarInstance.instance.Complete();
			} else {
				bar.ProgressBar.gameObject.SetActiveWeak(false);
				bar.CompleteIcon.SetActiveWeak(false);
			}
		}

		void TryToggle() {
			var model = building.model as BuildingModel;
			if ( model != null ) {
				// The icon is shown only to the logged-in owner, when the building is completable
				// and not targeting.
				m_buttonTrigger.Set( model.user.IsSameUser(facade.loginUser) && !model.IsTargeting() && model.isCompletable );
			}
		}

		void ToggleButton(bool active) {
			// The bar may not be created yet, and Unity's object truth test also rejects a
			// destroyed instance.
			if ( m_buildingBarInstance.instance ) {
				m_buildingBarInstance.instance.CompleteIcon.SetActive(active);
			}
		}

		public override void OnUpdateBuilding( BuildingModel.Event evt ) {
			// Completion or leaving ends the bar. Buyout or an owner change re-runs TryStart,
			// because the ownership check may now pass or fail.
			if ( evt.type == BuildingModel.EventType.COMPLETED || evt.type == BuildingModel.EventType.LEFT ) {
				StopAllCoroutines();
				if ( m_buildingBarInstance != null ) m_buildingBarInstance.SetActive(false);
			} else if (evt.type == BuildingModel.EventType.BUYOUTCOMPLETED || evt.type == BuildingModel.EventType.CHANGE_OWNER) {
				TryStart();
			}
			// The icon state is refreshed on every event, whatever its type.
			TryToggle();
		}

		void __Complete() {
			// Rechecked at click time, so a button press left over from an earlier state does
			// nothing.
			if ( building.isCompletable ) {
				building.Complete();
				GetComponent<CompleteEffectController>().ShotComplete();
				m_buildingBarInstance.SetActive(false);
			}
		}

		public void ShowAsPromote() {
			// Promotion progress starts only when the promotion is not already completable, and it
			// replaces any construction Process.
			if ( !building.buildingModel.isPromotionCompletable ) {
				StopAllCoroutines();
				StartCoroutine(ProcessPromote());
			}
		}

		IEnumerator ProcessPromote() {
			m_buildingBarInstance.SetActive(true);
			var bar = m_buildingBarInstance.instance;
			bar.ProgressBar.gameObject.SetActiveWeak(true);
			bar.CompleteIcon.SetActiveWeak(false);
			
			var model = building.buildingModel;
			// Runs until the model no longer awaits promotion, then hides the bar.
			while (model.toBePromoted) {
				bar.Progress.Total = model.promotion.GetNeedTime(model).TotalSeconds;
				bar.Progress.Current = model.promotion.elapsedTime.TotalSeconds;
				bar.Progress.UpdateProgress();
				yield return 0;
			}
			
			Hide();
		}

		public void Hide() {
			StopAllCoroutines();
			// Only touches the instance if it is active, so hiding a bar that was never created
			// does nothing.
			if ( m_buildingBarInstance.isActive ) {
				var bar = m_buildingBarInstance.instance;
				bar.ProgressBar.gameObject.SetActiveWeak(false);
				m_buildingBarInstance.SetActive(false);
			}
		}

		protected override void OnReleaseImpl() {
			m_buildingBarInstance.SafeSetActive(false);
		}
	}
}
