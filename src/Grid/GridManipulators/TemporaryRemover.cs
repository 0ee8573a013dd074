/*
 * Moves a storable building into temporary storage when the player taps it, or holds it until the
 * hold value reaches 1, and then starts the storage UI action.
 */
using President.Models;

namespace President.Grid.GridManipulators
{
	public class TemporaryRemover : GridViewer
    {
		protected override void OnHoldBuilding(Building arg1, float arg2)
        {
			if (arg2 >= 1) {
				Remove (arg1);
			}
        }

        protected override void OnSelectBuilding(Building obj)
        {
			Remove(obj);
        }
		
		void Remove (Building b)
		{
			// The call is ignored for a null building, a building with no model, or a model whose
			// definition is not storable.
			if (b != null && b.buildingModel != null && b.buildingModel.def.isStorable)
			{
				var model = b.buildingModel;
				model.Delete();
				
				// The deleted model leaves the user's placed buildings and goes into
				// temporaryBuildings, where TemporaryStorageMover can take it out again.
				currentUser.buildings.Remove(model);
				currentUser.temporaryBuildings.Restore(model);
				
				GameUI.Instance.SingleStorageButton.Reset();
				
				GameUI.Instance.StartStorageAction (b);
			}
		}
    }
	
}
