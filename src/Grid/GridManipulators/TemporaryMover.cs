/*
 * Commits a building move by writing the dragged model's grid position and rotation onto the
 * building, then returns the grid to normal mode.
 */
using President.Models;

namespace President.Grid.GridManipulators
{
	public class TemporaryMover : BuildingMover
    {
		protected override void Attept ()
		{
			var building = sourceModel as BuildingModel;
			// A source that is not a BuildingModel ends the attempt with nothing changed and no
			// mode switch.
			if (building == null) return;
			
			currentUser.buildings.Unmanage (building);
			building.x = (int)m_model.pos.x;
			building.y = (int)m_model.pos.y;
			building.rotation = m_model.rotation;
			currentUser.buildings.Manage (building);

			facade.StartNormal ();
		}
	}
	
}
