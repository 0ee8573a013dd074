using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// Land (an expansion of the area) in the shop.
	/// </summary>
	public class LandStoreItemViewModel : StoreItemViewModel
	{
		public LandStoreItemViewModel(UserModel user, StoreLandDef item, Features features)
			: base(user, item, features)
		{
		}
	}
}
