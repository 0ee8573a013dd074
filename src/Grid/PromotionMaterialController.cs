/*
 * Declares a class in the grid namespace that has no members.
 */
namespace President.Grid
{
	public class PromotionMaterialController
	{
	}
}
