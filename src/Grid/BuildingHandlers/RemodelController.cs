/*
 * Shows the development progress of a building's remodel and plays effects when the remodel
 * finishes. Initialize sets up a holder for the progress-bar prefab, whose complete button calls
 * OnCompleteRemodelDevelop, and then calls TryStart. TryStart picks the first remodel that is
 * still developing and starts the Process coroutine, which refreshes the bar each frame until that
 * remodel is completable. Building events run TryStart again on a start or a boost, and on
 * completion they hide the bar and fire ShotCompleteEffect. m_remodel is shared state: Process and
 * the complete button both read whichever remodel TryStart last chose.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;
using System.Linq;
using System.Collections;

namespace President.Grid.BuildingHandlers
{
    public class RemodelController : BuildingHandler
    {
        /// <summary>
        /// The remodel that TryStart last found developing, or null when none is developing;
        /// Process loops on it and OnCompleteRemodelDevelop sends it along with the building.
        /// </summary>
        BuildingRemodelModel m_remodel;
        PrefabHolder<BuildingBar> m_buildingBarInstance;

		// Handler Impls ----------------------
		public override bool IsCapableFor(IBuildingModel model)
		{
			// Handles only buildings of the session (it reads their remodels) whose def has at
			// least one remodel definition.
			return model is BuildingModel && BuildingRemodelDef.Get(model.def).Any();
		}
		
        public override void Initialize(IBuildingModel model)
        {
            // The setup callback runs on each bar instance: it anchors the bar to the balloon root
            // at offset (0, 35, -110) and makes its complete button send OnCompleteRemodelDevelop
            // to this object by method name.
            m_buildingBarInstance = new PrefabHolder<BuildingBar>(parameters.buildingBarController.buildingBar,
                (instance) =>
                {
                    instance.Initialize(building.balloonRoot, new Vector3(0, 35, -110), BuildingBar.ProgresType.AUTO_COLLECT, BuildingBar.CompleteType.NORMAL);
					instance.CompleteButton.Receiver = gameObject;
					instance.CompleteButton.Method = "OnCompleteRemodelDevelop";
                });

            TryStart();
        }

        public override void OnUpdateBuilding(BuildingModel.Event evt)
        {
            // Both a start and a boost read the developing remodel again and restart the progress
            // loop; only a boost also plays the gold-use effect.
            if (evt.type == BuildingModel.EventType.REMODEL_START || evt.type == BuildingModel.EventType.REMODEL_BOOST)
            {
                TryStart();

                if (evt.type == BuildingModel.EventType.REMODEL_BOOST)
                {
                    GridFacade.Instance.PlayGoldUseEffect(this.building);
                }
            }

            if (evt.type == BuildingModel.EventType.REMODEL_COMPLETE)
            {
                m_buildingBarInstance.SafeSetActive(false);
                ShotCompleteEffect();
            }
        }
        
        void TryStart()
        {
            var model = building.buildingModel;

            // Only the first developing remodel is tracked; when none matches, m_remodel becomes
            // null and the bar is hidden.
            m_remodel = model.remodels.FirstOrDefault(x => x.isdeveloping);

            if (m_remodel != null)
            {
                if (!m_buildingBarInstance.isActive)
                {
                    m_buildingBarInstance.SetActive(true);
                }
                StartCoroutine(Process());
            }
            else
            {
                m_buildingBarInstance.SafeSetActive(false);
            }
        }

        void ShotCompleteEffect()
        {
            var o = UnityUtils.Instantiate(parameters.completeEffectController.completeEffectPrefab);
            o.transform.parent = this.transform;
            o.transform.localPosition = Vector3.back * 100;
            o.transform.localRotation = Quaternion.Euler(270, 0, 0);
            // The complete effect is parented to this handler and destroyed after 5 seconds; the
            // logo below is destroyed after 3 seconds.
            StartCoroutine(_Destroy(o, 5.0f));

            GameObject obj = null;
            obj = UnityUtils.Instantiate(Resources.Load("Logo/logo_development") as GameObject);
            obj.transform.parent = building.balloonRoot;
            obj.transform.localPosition = Vector3.back * 100;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            StartCoroutine(_Destroy(obj, 3.0f));
            // The logo is first positioned relative to the balloon root and then detached, so it
            // keeps that world position instead of moving with the building.
            obj.transform.parent = null;

            SoundManager.Instance.PlaySE("055_e_build_ex_pop");
        }

        IEnumerator Process()
        {
            m_buildingBarInstance.SafeSetActive(true);
            m_buildingBarInstance.instance.ProgressBar.gameObject.SetActiveWeak(true);
            m_buildingBarInstance.instance.CompleteIcon.SetActiveWeak(false);
            // Progress is the time elapsed since developmentAt over the full development time. For
            // example, 30 seconds into a 120-second remodel gives 30 of 120. Total is read again
            // on every frame.
            while (!m_remodel.isCompletable)
            {
                m_buildingBarInstance.instance.Progress.Total = m_remodel.remodel.developmentTime.TotalSeconds;
                m_buildingBarInstance.instance.Progress.Current = (TimeProvider.time - m_remodel.developmentAt).TotalSeconds;
                m_buildingBarInstance.instance.Progress.UpdateProgress();
                yield return 0;
            }
            m_buildingBarInstance.instance.ProgressBar.SetActiveWeak(false);
            // The complete icon is shown only when the current session's user is the building's
            // owner.
            if (currentSession.user.IsSameUser(building.model.user))
            {
                m_buildingBarInstance.instance.CompleteIcon.SetActiveWeak(true);
            }
        }

        // Events --------
        public void OnCompleteRemodelDevelop()
        {
            // Bundles the building with the tracked remodel as the payload of the
            // SHOW_REMODEL_COMPLETE event on the login user.
            var cetuple = new CTuple<BuildingModel, BuildingRemodelModel>(building.buildingModel, m_remodel);

            facade.loginUser.Emit(UserModel.EventType.SHOW_REMODEL_COMPLETE, cetuple);
        }

        protected override void OnReleaseImpl()
        {
            m_buildingBarInstance.SafeSetActive(false);
        }
    }
}
