/*
 * Returns the target BuildingModel that the condition picks for a given UserModel.
 */
namespace President.Models {
	public interface IPlacementCondition {
		BuildingModel GetTarget(UserModel user);
	}
}
