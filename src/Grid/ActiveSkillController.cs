using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// The balloon of a building's active skill: put up when the skill is offered
	/// (PREPARE_ACTIVE_SKILL); its tap takes it down and opens the skill's use/cancel window.
	/// WAIT_LOAD_ASSET: its effect assets are queued and waited for, not loaded at once (the
	/// loaders are asked with requestImmediate false).
	/// </summary>
	public class ActiveSkillController : BuildingHandler
	{
		public const bool WAIT_LOAD_ASSET = true;

		[SerializeField]
		public GameObject skillIcon;

		private PrefabHolder<GameObject> m_skillIconInstance;

		/// <summary>
		/// Attached to the player's own buildings whose model has an active skill.
		/// </summary>
		public override bool IsCapableFor(IBuildingModel model)
		{
			var buildingModel = model as BuildingModel;
			return buildingModel != null && buildingModel.HasActiveSkill() && model.user != null && Session.current.self != null && model.user.IsSameUser(Session.current.self);
		}

		public override void Initialize(IBuildingModel model)
		{
			m_skillIconInstance = new PrefabHolder<GameObject>(
				skillIcon,
				instance => {
					instance.GetComponentInChildren<Button>(true).InjectHandler(HandleButton);
					instance.transform.Setup(building.balloonRoot, new Vector3(0, 0, -100));
				}, null);
			// A skill offered before its view was made (at the login) puts its balloon up now.
			if (((BuildingModel)model).IsDisplayingActiveSkillBalloon)
			{
				building.balloon.AddBalloon(m_skillIconInstance, 1);
			}
		}

		public override bool DispatchMultiple()
		{
			return true;
		}

		public override void OnUpdateBuilding(BuildingModel.Event evt)
		{
			if (evt.type == BuildingModel.EventType.PREPARE_ACTIVE_SKILL)
			{
				building.balloon.AddBalloon(m_skillIconInstance, 1);
			}
		}

		/// <summary>
		/// The balloon goes down; the viewer puts it back up if the window is left unused.
		/// </summary>
		private void HandleButton()
		{
			building.balloon.RemoveBalloon(m_skillIconInstance);
			facade.StartActiveSkillView(building.buildingModel);
		}

		protected override void OnReleaseImpl()
		{
			m_skillIconInstance.SafeSetActive(false);
		}
	}
}
