/*
 * Keeps one count per item id, merging repeated updates into the same model and dropping a model
 * once its count would fall to zero or below.
 */
using System.Linq;
using System.Collections.Generic;

using President.Models.Defs;

namespace President.Models
{
	public class ApplyItems : CollectionManager<ApplyItemModel>
	{
		public ApplyItems()
		{
		}

		public void UpdateItem(ItemDef item, int count)
		{
		var model = GetByItemId(item.id);
		if (model == null) {
			Add(new ApplyItemModel(item, count));
		} else {
			// For example, a stored count of 3 updated by -3 gives 0, so the model is removed.
			if (model.count + count <= 0) {
				Remove(model);
			} else {
				model.count += count;
			}
		}
		}

		public ApplyItemModel GetByItemId(int id)
		{
			return elements?.Where(x => x.item.id == id).FirstOrDefault();
		}
		
		public List<ApplyItemModel> GetAll()
		{
			return elements.ToList();
		}
	}
}
