/*
 * Shows a recovery progress bar over a building while it carries a BrokenBuildingAbilityModel, and
 * hides it when that ability ends or runs out of time. TryStart is the single entry point, reached
 * from Initialize, OnEnable and BROKEN events. It skips non-BuildingModel buildings, buildings
 * without the ability, and any time the tutorial is processing. The bar is created lazily by the
 * PrefabHolder set up in Awake, and the Process coroutine owns its visibility from show to hide.
 */
using UnityEngine;
using System.Collections;
using President.Models;
using System;
using System.Linq;

namespace President.Grid
{
	public class BrokenController : BuildingHandler {
		[Serializable]
		public class Params {
			[SerializeField]
			public BuyoutBar buildingBar;
		}
		
		PrefabHolder<BuyoutBar> m_buildingBarInstance;

		protected void Awake() {
			m_buildingBarInstance = new PrefabHolder<BuyoutBar>(
				prefab: parameters.brokenController.buildingBar,
				create: instance => instance.Initialize(
					building.balloonRoot,
					offset: new Vector3(0f, 50f, -1000f),
					type: BuildingBar.ProgresType.RECOVER,
					completeType: BuildingBar.CompleteType.NORMAL
				)
			);
		}

		/// <summary>
		/// The passed model is ignored; TryStart reads building.model instead.
		/// </summary>
		public override void Initialize(IBuildingModel model) {
			TryStart();
		}

		private void TryStart() {
			var buildingModel = building.model as BuildingModel;
			if ( buildingModel == null ) return;
			
			var brokenAbility = buildingModel.abilities.OfType<BrokenBuildingAbilityModel>().FirstOrDefault();
			if ( brokenAbility == null || Tutorial.TutorialController.Instance.processing ) return;
			
			// Stopping first keeps at most one Process running when TryStart fires again, for
			// example on a repeated BROKEN event.
			StopAllCoroutines();
			StartCoroutine(Process(buildingModel));
		}

		/// <summary>
		/// Unity stops a behaviour's coroutines when its GameObject is deactivated, so re-enabling
		/// must restart the bar.
		/// </summary>
		protected void OnEnable() {
			TryStart();
		}

		IEnumerator Process(BuildingModel model) {
			m_buildingBarInstance.SetActive(true);
			var bar = m_buildingBarInstance.instance;
			bar.ProgressBar.gameObject.SetActiveWeak(true);
			m_buildingBarInstance.instance.type = BuildingBar.ProgresType.RECOVER;

			// The ability is re-read every frame, so removing it from the model ends the loop
			// early and hides the bar.
			var ability = model.abilities.OfType<BrokenBuildingAbilityModel>().FirstOrDefault();
			while ( ability != null && ability.completedAt >= TimeProvider.time ) {
				// Example: startedAt T and completedAt T+60s, checked at T+15s, gives Total 60 and
				// Current 15, a quarter-filled bar.
				bar.Progress.Total = (ability.completedAt - ability.startedAt).TotalSeconds;
				bar.Progress.Current = (TimeProvider.time - ability.startedAt).TotalSeconds;
				bar.Progress.UpdateProgress();
				
				ability = model.abilities.OfType<BrokenBuildingAbilityModel>().FirstOrDefault();
				yield return 0;
			}

			bar.ProgressBar.gameObject.SetActiveWeak(false);
			m_buildingBarInstance.SetActive(false);			
		}

		public override void OnUpdateBuilding( BuildingModel.Event evt ) {
			if ( evt.type == BuildingModel.EventType.BROKEN ) {
				TryStart();
			}
		}
		
		protected override void OnReleaseImpl() {
			m_buildingBarInstance.SafeSetActive(false);
		}
	}
}
