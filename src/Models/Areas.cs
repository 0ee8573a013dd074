/*
 * Holds areas that can be looked up by definition id or by a user's current area hash. It also
 * removes every area tied to a given building.
 */
using System.Linq;
using System.Collections.Generic;

namespace President.Models
{
	public class Areas : CollectionManager<AreaModel>
	{
		public Areas()
		{
		}

		public AreaModel GetByAreaId(int id)
		{
			return elements.Where(x => x.def.id == id).FirstOrDefault();
		}

		public AreaModel Get(UserModel user)
		{
			return GetByHash(user.currentAreaHash);
		}

		public List<AreaModel> GetAll()
		{
			return elements.ToList();
		}
		
		public void RemoveByBuilding(BuildingModel model){
			// Copied to a list first, so removing areas does not change the sequence being
			// enumerated.
			var erased = elements.Where (e => e.building != null && e.building.id == model.buildingId).ToList ();
			foreach (AreaModel m in erased) {
				Remove (m);
			}
		}
	}
}
