using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
	/// <summary>
	/// Members of the user model that its callers use besides those in UserModel.Core.cs.
	/// </summary>
	public partial class UserModel
	{
		/// <summary>
		/// Raises type with two values, handed to listeners together as an object array (the
		/// first at index 0, the second at 1).
		/// </summary>
		public void Emit(EventType type, object param1, object param2)
		{
			Emit(type, new object[] { param1, param2 });
		}

		/// <summary>
		/// Every building this user owns on the field.
		/// </summary>
		public IEnumerable<BuildingModel> allBuildings
		{
			get { return buildings == null ? Enumerable.Empty<BuildingModel>() : buildings.Own(this); }
		}

		/// <summary>
		/// People of the user's team (the user's own when there is no team).
		/// </summary>
		public long GetCurrentPeople()
		{
			return TeamModel.GetCurrentPeople(this);
		}
	}
}
