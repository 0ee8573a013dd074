/*
 * Mirrors building changes into the saved field layouts in the player prefs, where each entry
 * pairs a building reference with a parameter. Every public method returns at once unless a user
 * was given and layout data exists. Each change sets the prefs dirty flag. Entries whose building
 * hash is empty are the ones later refilled or deleted.
 */
using System.Collections.Generic;
using System.Linq;
using President.App;
using President.Models.Defs;
using President.Common;

namespace President.Models
{
	public class LayoutTracker : ITracker
	{
		private UserModel m_user;
		
		public LayoutTracker()
		{
		}
		
		public LayoutTracker(UserModel user)
		{
			m_user = user;
		}
		
		public void MoveToStorage(BuildingModel building)
		{
			if (!IsReadyForExecute())
			{
				return;
			}
			foreach (var b in
				Main.Instance.playerPrefsModel.fieldSaveData
			        .SelectMany(data => data.buildings.Where(b => b.building.hash == building.hash)))
			{
				// Keeps the entry and its parameter but clears the building reference.
				b.building = new CollectionManager<BuildingModel>.Ref(string.Empty);
				RequestFlush();
			}
		}
		
		public void RemoveFromStorage(BuildingParameterDef param, BuildingModel building)
		{
			if (!IsReadyForExecute())
			{
				return;
			}
			foreach (var data in Main.Instance.playerPrefsModel.fieldSaveData)
			{
				// In each layout, only the first empty entry with a matching parameter is
				// refilled.
				var b = data.buildings.FirstOrDefault(_ => _.param.id == param.id && string.IsNullOrEmpty(_.building.hash));
				if (b == null)
				{
					continue;
				}
				b.building = new CollectionManager<BuildingModel>.Ref(building);
				RequestFlush();
			}
		}

		public void DeleteFromStorage(BuildingParameterDef param, int count)
		{
			if (!IsReadyForExecute())
			{
				return;
			}
			foreach (var data in Main.Instance.playerPrefsModel.fieldSaveData)
			{
				var buildings = data.buildings
				               .Where(b => b.param.id == param.id && string.IsNullOrEmpty(b.building.hash))
				               .ToList();
				// Deletes the surplus of empty entries over the user's stored count. For example,
				// 5 empty entries with 3 stored removes the first 2; a zero or negative surplus
				// deletes none.
				var deleteNum = buildings.Count - m_user.storageBuildings.Count(param);
				for (var i = 0; i < deleteNum; i++) {
					data.buildings.Remove(buildings[i]);
					RequestFlush();
				}
			}
		}
		
		public void Promote(BuildingModel b1, IEnumerable<BuildingModel> materials)
		{
			if (!IsReadyForExecute())
			{
				return;
			}
			// Materialised once because it is scanned for every layout and entry.
			var ms = materials as IList<BuildingModel> ?? materials.ToList();
			foreach (var data in Main.Instance.playerPrefsModel.fieldSaveData)
			{
				// With materials, the promoted building and its materials are dropped from the
				// layout. Without materials, the entry keeps its place and takes the new
				// parameter.
				if (ms.Any())
				{
					var m2 = data.buildings
					             .Where(b => b.building.hash == b1.hash || ms.Any(m => m.hash == b.building.hash))
					             .ToList();
					foreach (var b in m2)
					{
						data.buildings.Remove(b);
						RequestFlush();
					}
				} else {
					var b = data.buildings.FirstOrDefault(x => x.building.hash == b1.hash);
					if (b == null)
					{
						continue;
					}
					b.param = b1.buildingParam.Reference;
					RequestFlush();
				}
			}
		}
		
		private bool IsReadyForExecute()
		{
			return m_user != null && Main.Instance.playerPrefsModel.fieldSaveData != null;
		}
		
		private void RequestFlush()
		{
			Main.Instance.playerPrefsModel.isDirty = true;
		}
	}
}
