using System.Collections.Generic;
using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// The cover effect drawn around a building (during a promotion): one grid effect on its
	/// left side and one on its right, of the types set, tinted with color. It is drawn while it
	/// is enabled (enableEffect) and not hidden (visible); its texture scrolls by texScroll per
	/// second from texOffset (see AreaEffectAnimator).
	/// </summary>
	public class AreaEffectController : BuildingHandler
	{
		private bool m_enableEffect;
		private bool m_visible = true;
		private GridEffect m_left;
		private GridEffect m_right;

		public GridEffects.Type leftType { get; set; }
		public GridEffects.Type rightType { get; set; }
		public Color color { get; set; }
		public Vector2 texScroll { get; set; }
		public Vector2 texOffset { get; set; }

		public bool enableEffect
		{
			get { return m_enableEffect; }
			set
			{
				m_enableEffect = value;
				Apply();
			}
		}

		public bool visible
		{
			get { return m_visible; }
			set
			{
				m_visible = value;
				Apply();
			}
		}

		/// <summary>
		/// The grid effects drawn now.
		/// </summary>
		public IEnumerable<GridEffect> effects
		{
			get
			{
				if (m_left != null) yield return m_left;
				if (m_right != null) yield return m_right;
			}
		}

		private void Apply()
		{
			Discard();
			if (!m_enableEffect || !m_visible || building == null || building.model == null || facade == null)
			{
				return;
			}
			var pos = building.model.pos;
			m_left = Place(leftType, pos, GridEffect.Rotation.X_PLUS);
			m_right = Place(rightType, pos, GridEffect.Rotation.Y_PLUS);
		}

		private GridEffect Place(GridEffects.Type type, Vector2 pos, GridEffect.Rotation rotation)
		{
			var effect = facade.effects.Acquire<GridEffect>(type);
			if (effect == null)
			{
				return null;
			}
			effect.Set(pos, rotation);
			effect.SetColor(color);
			return effect;
		}

		private void Discard()
		{
			if (m_left != null)
			{
				facade.effects.Discard(m_left);
				m_left = null;
			}
			if (m_right != null)
			{
				facade.effects.Discard(m_right);
				m_right = null;
			}
		}

		protected override void OnReleaseImpl()
		{
			m_enableEffect = false;
			m_visible = true;
			Discard();
		}

		private void OnDestroy()
		{
			if (facade != null)
			{
				Discard();
			}
		}
	}
}
