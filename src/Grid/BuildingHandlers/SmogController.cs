/*
 * Tints and hides buildings in multiplayer according to which supporters hold an available smog
 * ability. Each building update sorts the building into one smog state, and ApplySmog turns that
 * state into a multiply color, a collision-ignore flag and the area effect's visibility. Other
 * code reads the color and the flag through the color and shouldIgnore properties. Release puts
 * the building back into the no-smog state.
 */
using President.Models;
using System.Linq;

namespace President.Grid.BuildingHandlers {
	using System;

	public class SmogController : BuildingHandler, ICollisionIgnorer, IColorProvider {
		//-------------------------------------------------
		enum Type {
			NONE,
			FRIEND_SMOG,
			OTHER_SMOG,
		}
		//-------------------------------------------------
		Type m_currentSmog;
		bool m_shouldIgnore;
		ColorContainer m_color = new ColorContainer ();
		//-------------------------------------------------
		public override bool IsCapableFor (IBuildingModel model)
		{
			// This handler is only used in multiplayer sessions, on the session's buildings (a
			// temporary one being placed has no supporters to read).
			return model is BuildingModel && Session.current.isMulti;
		}
		//-------------------------------------------------
		public override void OnUpdateBuilding (BuildingModel.Event evt)
		{
			// Only available supporters that have at least one available smog ability count toward
			// the smog state.
			var supportLich = building.buildingModel.supporters.Available ().Where (s => s.abilities.OfType<SmogAbilityModel> ().Any (a => a.available)).ToList();
			if (!supportLich.Any()) {
				ApplySmog (Type.NONE);
			} else {
				// One supporter outside the current user's team is enough for OTHER_SMOG; for
				// example, a teammate and a stranger together still give OTHER_SMOG.
				ApplySmog (supportLich.Any(s => !s.user.IsSameUserOrTeam(Session.current.user)) ? Type.OTHER_SMOG : Type.FRIEND_SMOG);
			}
		}
		
		//-------------------------------------------------
		void ApplySmog(Type smogType)
		{
			// Repeated states are skipped; m_currentSmog starts at NONE, so a building that never
			// had smog gets no writes at all.
			if (smogType == m_currentSmog) return;
			
			m_currentSmog = smogType;
			switch (smogType)
			{
			case Type.NONE:
				m_color.mulColor = UnityEngine.Color.white;
				m_shouldIgnore = false;
				building.GetComponent<AreaEffectController> ().visible = true;
				break;
			case Type.FRIEND_SMOG:
				m_color.mulColor = UnityEngine.Color.gray;
				m_shouldIgnore = false;
				break;
			case Type.OTHER_SMOG:
				// Multiplying by a fully transparent black makes the building invisible.
				m_color.mulColor = new UnityEngine.Color (0,0,0,0);
				m_shouldIgnore = true;
				building.GetComponent<AreaEffectController> ().visible = false;
				break;
			}
		}
		//-------------------------------------------------
		public ColorContainer color { get { return m_color; } }
		public bool shouldIgnore { get { return m_shouldIgnore; } }
		//-------------------------------------------------
		protected override void OnReleaseImpl() {
			ApplySmog (Type.NONE);
		}
		//-------------------------------------------------
	}
}
