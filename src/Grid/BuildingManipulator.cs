using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
	/// <summary>
	/// Base of the modes that place a building (buying, moving, taking from storage): a temporary
	/// model of the building (m_model) with its view (m_temporaryBuilding) and ground
	/// (m_temporaryGround) that the player moves around. UpdateState checks where it stands
	/// and shows whether it can be placed there; RequestUpdateState has that done on the next
	/// Update. While the mode runs, events may be held back (LockEvent/UnlockEvent).
	/// </summary>
	public abstract class BuildingManipulator : GridManipulator
	{
		/// <summary>
		/// The temporary model standing for a source building.
		/// </summary>
		private class Moving : IBuildingMoving
		{
			private BuildingModel m_source;
			private TemporaryBuildingModel m_model;

			public Moving(BuildingModel source, TemporaryBuildingModel model)
			{
				m_source = source;
				m_model = model;
			}

			public BuildingModel source { get { return m_source; } }
			public Vector2 pos { get { return m_model.pos; } }
			public bool rotation { get { return m_model.rotation; } }
		}

		private const int SEARCH_RADIUS = 20;

		protected TemporaryBuildingModel m_model;
		protected Building m_temporaryBuilding;
		protected FieldRange m_temporaryGround;

		private bool m_updateRequested;

		/// <summary>
		/// Holds back the events that would open panels while placing.
		/// </summary>
		public virtual void LockEvent()
		{
		}

		public virtual void UnlockEvent()
		{
		}

		protected override void EnterImpl()
		{
			base.EnterImpl();
			LockEvent();
		}

		protected override void LeaveImpl()
		{
			UnlockEvent();
			base.LeaveImpl();
		}

		/// <summary>
		/// The placed building the temporary one stands for; none when a new one is placed.
		/// </summary>
		protected virtual IBuildingModel sourceModel { get { return null; } }

		/// <summary>
		/// Whether the temporary building can stand where it is.
		/// </summary>
		protected virtual CheckPlacableResult isPlacable
		{
			get
			{
				// The session checks the rules against the building placed (never none): the placed
				// one it stands for, else the new model.
				return facade.IsPlacable(m_model, new[] { sourceModel ?? m_model }, false);
			}
		}

		/// <summary>
		/// Makes the temporary model, view and ground of the building at the middle of the screen.
		/// </summary>
		protected void Initialize(BuildingParameterDef param)
		{
			m_model = new TemporaryBuildingModel(param);
			var center = gridCamera.centerPos;
			m_model.pos = new Vector2(Mathf.Round(center.x), Mathf.Round(center.y));
			m_temporaryBuilding = facade.CreateBuilding(m_model, BuildingConfig.GetNormal(m_model));
			m_temporaryGround = facade.CreateBuildingGround(m_model, m_temporaryBuilding.transform);
			gridInput.moveTarget = m_temporaryBuilding;
			m_updateRequested = true;
		}

		protected virtual IEnumerable<IBuildingMoving> GenerateMovings()
		{
			yield return new Moving(sourceModel as BuildingModel, m_model);
		}

		protected virtual IEnumerable<CTuple<Building, IBuildingModel>> GeneratePairs()
		{
			yield return CTuple.Create<Building, IBuildingModel>(m_temporaryBuilding, sourceModel);
		}

		protected virtual void ForEachBuilding(Action<Building> action)
		{
			if (m_temporaryBuilding != null)
			{
				action(m_temporaryBuilding);
			}
		}

		protected virtual void ForEachGround(Action<FieldRange> action)
		{
			if (m_temporaryGround != null)
			{
				action(m_temporaryGround);
			}
		}

		protected virtual void ForEachModel(Action<TemporaryBuildingModel> action)
		{
			if (m_model != null)
			{
				action(m_model);
			}
		}

		protected virtual void SetPlacable(bool flag)
		{
			m_model.SetPlacable(flag);
		}

		/// <summary>
		/// Shows whether the temporary building can stand where it is.
		/// </summary>
		protected void UpdateState()
		{
			m_updateRequested = false;
			if (m_model == null)
			{
				return;
			}
			SetPlacable(isPlacable.succeeded);
			if (GameUI.Instance != null && GameUI.Instance.ConstructButton != null)
			{
				GameUI.Instance.ConstructButton.Refresh();
			}
		}

		protected void RequestUpdateState()
		{
			m_updateRequested = true;
		}

		public virtual void Update()
		{
			if (m_updateRequested)
			{
				UpdateState();
			}
		}

		/// <summary>
		/// The position moved inside the user's area, so that the whole building stays on it.
		/// </summary>
		protected Vector2 ClampPosition(Vector2 pos)
		{
			var range = currentUser.area.range;
			var shape = m_model != null ? m_model.GetRotatedShape() : Vector2.one;
			var x = Mathf.Clamp(Mathf.Round(pos.x), range.x, range.x + range.width - shape.x);
			var y = Mathf.Clamp(Mathf.Round(pos.y), range.y, range.y + range.height - shape.y);
			return new Vector2(x, y);
		}

		/// <summary>
		/// The nearest position, ring by ring around the current one, where the building can
		/// stand; the current one when there is none.
		/// </summary>
		protected Vector2 GetPlacablePosition()
		{
			var start = m_model.pos;
			for (int r = 0; r <= SEARCH_RADIUS; r++)
			{
				for (int dx = -r; dx <= r; dx++)
				{
					for (int dy = -r; dy <= r; dy++)
					{
						if (Mathf.Abs(dx) != r && Mathf.Abs(dy) != r)
						{
							continue;
						}
						m_model.pos = ClampPosition(start + new Vector2(dx, dy));
						if (isPlacable.succeeded)
						{
							return m_model.pos;
						}
					}
				}
			}
			m_model.pos = start;
			return start;
		}

		/// <summary>
		/// Puts the temporary buildings down.
		/// </summary>
		protected void PlayDropAction()
		{
			ForEachBuilding(x =>
			{
				if (x.animationPlayer != null)
				{
					x.animationPlayer.PlayDropAnimation();
				}
			});
			Singleton<SoundManager>.Instance.PlaySE("052_e_build_down");
		}

		/// <summary>
		/// Ends the effects shown while placing (the placement colours of the temporary
		/// buildings).
		/// </summary>
		protected void DismissEffects()
		{
			ForEachModel(x => x.SetPlacable(true));
		}

		/// <summary>
		/// A button of the screen calls the handler (a method of this mode, by name).
		/// </summary>
		protected void InjectHandler(Button button, string handler)
		{
			button.Receiver = gameObject;
			button.Method = handler;
		}
	}
}
