using System;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
	/// <summary>
	/// Places a building taken out of storage: the player drags or taps it into place, turns it,
	/// and confirms (BuildStart puts it down) or cancels. callback runs when the mode ends.
	/// </summary>
	public class BuildingStorageMover : GrabbingBuildingManipulator
	{
		private Action m_callback;

		protected override void SetupInputMode()
		{
			gridInput.SetMode(true, true, true, true, true);
			SubscribeGrab();
			InjectHandler(GameUI.Instance.ConstructButton.Attept, "__OnAttept");
			InjectHandler(GameUI.Instance.ConstructButton.Cancel, "__OnCancel");
			InjectHandler(GameUI.Instance.ConstructButton.Rotation, "__OnRotate");
		}

		public void Initialize(BuildingParameterDef building, Action callback)
		{
			Initialize(building);
			m_callback = callback;
			m_model.pos = GetPlacablePosition();
			gridCamera.MoveToGrid(m_model.pos);
			Start();
		}

		/// <summary>
		/// The building is being dragged out of the storage onto the city at pos.
		/// </summary>
		public void Initialize(BuildingParameterDef building, Vector2 pos, Action callback)
		{
			Initialize(building);
			m_callback = callback;
			m_model.pos = ClampPosition(pos);
			m_grabbing = true;
			gridInput.StartMove(m_temporaryBuilding);
			Start();
		}

		private void Start()
		{
			Singleton<MobController>.Instance.HideAllMob();
			ShowUI();
			RequestUpdateState();
		}

		protected override void LeaveImpl()
		{
			UnsubscribeGrab();
			HideUI();
			Singleton<MobController>.Instance.ShowAllMob();
			if (m_temporaryBuilding != null)
			{
				Destroy(m_temporaryBuilding.gameObject);
			}
			if (m_temporaryGround != null)
			{
				Destroy(m_temporaryGround.gameObject);
			}
			base.LeaveImpl();
			if (m_callback != null)
			{
				m_callback();
			}
		}

		protected virtual void ShowUI()
		{
			GameUI.Instance.ConstructButton.Show(ctrl: !m_model.isRoad);
		}

		protected virtual void HideUI()
		{
			GameUI.Instance.ConstructButton.Hide();
		}

		/// <summary>
		/// Another building of the same kind follows: it starts where it can stand.
		/// </summary>
		protected void ChooseNext()
		{
			m_model.pos = GetPlacablePosition();
			m_lastPos = new Vector2(-1f, -1f);
		}

		protected virtual void __OnAttept()
		{
			var placable = isPlacable;
			if (!placable.succeeded)
			{
				Singleton<AlertLog>.I.AddMessage(placable.GetMsg());
				Singleton<SoundManager>.Instance.PlaySE("003_tap_error");
				return;
			}
			PlayDropAction();
			BuildStart();
		}

		/// <summary>
		/// Puts the building down where it stands and goes back to the normal mode.
		/// </summary>
		protected virtual void BuildStart()
		{
			facade.ModifyStorage(m_model.paramDef, m_model.pos, m_model.rotation);
			facade.StartNormal();
		}

		protected virtual void __OnCancel()
		{
			facade.StartNormal();
		}
	}
}
