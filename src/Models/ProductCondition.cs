/*
 * Base for product conditions with optional building and product-item filters. CanProgress accepts
 * only BuildingModel events that match every filter that is set. GetIcon prefers the item's icon
 * over the building's.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	public class ProductCondition : TargetUserCondtion
	{
		/// <summary>
		/// Null references are left out of the serialized data. A null filter matches any building
		/// or item.
		/// </summary>
		[DontSerializeNull]
		[SerializableField("buildingId")]
		[Optional]
		protected Def<BuildingDef>.Ref				m_building;
		[DontSerializeNull]
		[SerializableField("buildingProductItemId")]
		[Optional]
		protected Def<BuildingProductItemDef>.Ref	m_item;

		public ProductCondition()
			: base()
		{
		}

		public BuildingDef building { get { return m_building == null ? null : m_building.Value; } }
		public BuildingProductItemDef item { get { return m_item == null ? null : m_item.Value; } }

		public override string GetDescription()
		{
			return string.Empty;
		}

		public override SpriteRepresentation GetIcon()
		{
			SpriteRepresentation ret = null;
			if(item != null) ret = item.item.icon;
			else if(building != null) ret = building.icon;
			return ret;
		}

		public override bool CanProgress(object param)
		{
			// Any param that is not a BuildingModel is rejected before the base check runs.
			if(param is BuildingModel)
			{
				BuildingModel build = param as BuildingModel;
				if(building != null && building != build.def)
					return false;
				// Only the building's first product item, at index 0, is compared with the item
				// filter.
				if(item != null && item != build.productItem.GetItem(0))
					return false;
			}
			else
				return false;
			return base.CanProgress(param);
		}

		public override long GetCurrentValue(UserModel user)
		{
			return 0;
		}
	}
}
