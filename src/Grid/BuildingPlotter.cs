using System;
using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// Places a building just bought in the shop, taking over the temporary building of the
	/// buy effect (and a drag in progress). Confirming where it can stand and the user can pay
	/// tells OnComplete the position and rotation; buildings that may be placed one after
	/// another then stay in this mode for the next. Cancelling tells OnComplete it was
	/// cancelled.
	/// </summary>
	public class BuildingPlotter : GrabbingBuildingManipulator
	{
		private IBuildingStoreItem m_store;

		/// <summary>
		/// position, rotation, cancelled.
		/// </summary>
		public event Action<Vector2, bool, bool> OnComplete = (p, r, c) => { };

		protected override void SetupInputMode()
		{
			SingletonBehaviour<LayerManager>.Instance.PlottingMode();
			gridInput.SetMode(true, true, true, true, true);
			SubscribeGrab();
			InjectHandler(GameUI.Instance.ConstructButton.Attept, "__OnAttept");
			InjectHandler(GameUI.Instance.ConstructButton.Cancel, "__OnCancel");
			InjectHandler(GameUI.Instance.ConstructButton.Rotation, "__OnRotate");
		}

		public void Initialize(IBuildingStoreItem store, TemporaryBuildingModel model, Building tempBuilding, FieldRange tempGround, bool grabbing, Vector3 grabOffset)
		{
			m_store = store;
			m_model = model;
			m_temporaryBuilding = tempBuilding;
			m_temporaryGround = tempGround;
			m_grabbing = grabbing;
			m_grabOffset = grabOffset;
			GameUI.Instance.ConstructButton.Show(ctrl: !m_model.isRoad);
			RequestUpdateState();
		}

		protected override void LeaveImpl()
		{
			UnsubscribeGrab();
			GameUI.Instance.ConstructButton.Hide();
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
		}

		protected virtual void __OnAttept()
		{
			var placable = isPlacable;
			var payable = currentUser.IsPayable(m_store.GetPrice(currentUser));
			if (!placable.succeeded)
			{
				Singleton<AlertLog>.I.AddMessage(placable.GetMsg());
				Singleton<SoundManager>.Instance.PlaySE("003_tap_error");
				return;
			}
			if (!(bool)payable)
			{
				GameUI.Instance.ShowInsufficient(payable);
				return;
			}
			PlayDropAction();
			var continuous = m_model.def.canPlaceContinuously;
			facade.OnPlotterAttept(continuous);
			OnComplete(m_model.pos, m_model.rotation, false);
			if (continuous)
			{
				m_model.pos = GetPlacablePosition();
				m_lastPos = new Vector2(-1f, -1f);
				RequestUpdateState();
			}
			else
			{
				facade.StartNormal();
			}
		}

		protected virtual void __OnCancel()
		{
			OnComplete(m_model.pos, m_model.rotation, true);
		}
	}
}
