/*
 * A produce state for a building that makes chosen items. On entry it sets up three prefab
 * holders: an info icon, a start dialog and a producing dialog. Each is placed under the
 * building's balloon root, and its buttons send messages to the controller's game object. If the
 * model already has a product item, control passes straight to SelectiveProducer. Otherwise the
 * owner or team sees the animated info icon, and the building's legacy Animation is paused until
 * production starts. A START_PRODUCE event also hands over to SelectiveProducer, and leaving hides
 * all three UIs.
 */
using UnityEngine;
using Message;
using President.Models;
using President.Models.Defs;

namespace President.Grid.ProduceControllerStates
{
	public class ChooseProducingItemState : Base
	{
		private PrefabHolder<GameObject> m_infoIconInstance;
		private PrefabHolder<GameObject> m_producingDialogInstance;
		private PrefabHolder<GameObject> m_startDialogInstance;

		public ChooseProducingItemState() : base() { }

		protected override void EnterImpl()
		{
			base.EnterImpl();

			m_infoIconInstance = new PrefabHolder<GameObject>(controller.infoIcon, instance => {
				instance.transform.Setup(building.balloonRoot, new Vector3(0,0,-100));
				// Tapping the icon sends "ShowStartDialog" to the controller's game object, so the
				// controller opens the start dialog rather than this state.
				instance.GetComponentInChildren<Button>(true).InjectHandler(controller.gameObject, "ShowStartDialog");
			}, null);

			m_startDialogInstance = new PrefabHolder<GameObject>(controller.startDialog, instance => {
				instance.transform.Setup(building.balloonRoot, new Vector3(0,0,-1000));
				instance.GetComponentInChildren<Button>(true).InjectHandler(controller.gameObject, "StartButton");

				// GetComponentsInChildren without true skips inactive buttons, unlike the
				// start-button lookup above. Only the button named BtnClose is rerouted to the
				// controller.
				Button[] buttons = instance.GetComponentsInChildren<Button>();
				for(int i=0, n=buttons.Length; i<n; ++i)
				{
					Button btn = buttons[i];

					if(btn.name == "BtnClose")
					{
						btn.Receiver = controller.gameObject;
					}
				}
			}, null);

			m_producingDialogInstance = new PrefabHolder<GameObject>(controller.producingDialog, instance => {
				instance.transform.Setup(building.balloonRoot, new Vector3(0,0,-1000));
				instance.GetComponentInChildren<Button>(true).InjectHandler(controller.gameObject, "ProducingButton");
			}, null);

			// When a product item is already set, none of the UI below is shown and
			// SelectiveProducer takes over at once.
			if(buildingModel.HasProductItem())
			{
				Enter<SelectiveProducer>();
			}
			else
			{
				// Only the owner or a teammate sees the info icon. Its animator is read from the
				// instance after SetActive(true).
				if (manager.isMineOrTeams)
				{
					m_infoIconInstance.SetActive(true);

					Animator anim = m_infoIconInstance.instance.GetComponentInChildren<Animator>(true);
					anim.SetBool("Collectable", true);
					anim.SetBool("EnableIcon", true);
				}

				// Renew未完了とLevelupナルでは一度タッチしないと動き始めないので、
				// ここで待機する。このための仕組み。
				Animation anime = building.GetComponentInChildren<Animation>(true);
				// Unity's implicit bool is false when no Animation exists among the building's
				// children, inactive ones included.
				if(anime)
				{
					anime.enabled = false;
				}
			}
		}

		public override void OnEvent(BuildingModel.Event evt)
		{
			// START_PRODUCE is tested on its own, outside the else-if chain that follows. A sprite
			// change disables the building's Animation again, so it stays paused while this state
			// waits.
			if(evt.type == BuildingModel.EventType.START_PRODUCE) Enter<SelectiveProducer>();
			if(evt.type == BuildingModel.EventType.SPRITE_CHANGED)
			{
				Animation anime = building.GetComponentInChildren<Animation>(true);
				if(anime)
				{
					anime.enabled = false;
				}
			}
			else if(evt.type == BuildingModel.EventType.VISIBILITY_CHANGED)
			{
				// After a visibility change the animator flags are set again, but only while the
				// icon is shown.
				if (manager.isMineOrTeams && m_infoIconInstance.isActive)
				{
					Animator anim = m_infoIconInstance.instance.GetComponentInChildren<Animator>(true);
					anim.SetBool("Collectable", true);
					anim.SetBool("EnableIcon", true);
				}
			}
		}

		/// <summary>
		/// The dialog gets the controller, the building def's name, an empty string and 0.
		/// </summary>
		public override void ShowProducingDialog()
		{
			if (manager.isMineOrTeams)
			{
				m_producingDialogInstance.SetActive(true);
				m_producingDialogInstance
					.instance.GetComponent<ProducingDialog>()
					.SetData(controller, buildingModel.def.name, "", 0);
			}
		}

		/// <summary>
		/// All three holders are hidden before the base leave runs.
		/// </summary>
		protected override void LeaveImpl()
		{
			m_startDialogInstance.SetActive(false);
			m_producingDialogInstance.SetActive(false);

			m_infoIconInstance.SetActive(false);

			base.LeaveImpl();
		}
	}
}
