/*
 * Claims only head buildings in multiplayer sessions, and leaves its initialize, update, destroy
 * and release hooks empty.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public class BuildableAreaDrawer : BuildingHandler {
		AreaDrawer<LineEffect> m_areaDrawer;
		RectArea m_lastRect;

		public override bool IsCapableFor(IBuildingModel model) {
			return model.def.type.isHead && Session.current.isMulti;
		}

		public override void Initialize(IBuildingModel model) {
		}

		public override void OnUpdateBuilding( BuildingModel.Event evt ) {
		}

		void OnDestroy() {
		}

		protected override void OnReleaseImpl() {
		}
	}
}
