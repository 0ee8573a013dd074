/*
 * Describes a mission condition for creating products, with optional building and product-item
 * filters held by ProductCondition. Deserialize reads those filters and the common fields from
 * keyed data. GetDescription chooses among four localized texts by which filters are set and fills
 * in names and the target value.
 */
using UnityEngine;
using System;
using System.Text;
using President.Models.Defs;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.CREATE_PRODUCT)]
	public class CreateProductCondition : ProductCondition, IStaticSerializable
	{
		public CreateProductCondition()
			: base()
		{
		}

		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

			// Each filter id is optional and is wrapped in an XorInt built with ctx. A missing or
			// null entry leaves the reference null, which places no restriction on matching.
			if (dic.TryPush(__m_building)) { tmp = dic; m_building = tmp != null && !tmp.isNull ? new Def<BuildingDef>.Ref(new XorInt(Convert.ToInt32(tmp.intValue), ctx)) : null; dic.Pop(); }
			if (dic.TryPush(__m_item)) { tmp = dic; m_item = tmp != null && !tmp.isNull ? new Def<BuildingProductItemDef>.Ref(new XorInt(Convert.ToInt32(tmp.intValue), ctx)) : null; dic.Pop(); }
			if (dic.TryPush(__id)) { tmp = dic; id = tmp.intValue; dic.Pop(); }
			if (dic.TryPush(__m_value)) { tmp = dic; m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), tmp); dic.Pop(); }
			if (dic.TryPush(__incrementable)) { tmp = dic; incrementable = tmp.boolValue; dic.Pop(); }
			if (dic.TryPush(__description)) { tmp = dic; description = tmp.isString ? tmp.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), tmp); dic.Pop(); }
			if (dic.TryPush(__progress)) { tmp = dic; progress = tmp.isString ? tmp.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), tmp); dic.Pop(); }
		}

		private static DicKey	__m_building = new DicKey("buildingId");
		private static DicKey	__m_item = new DicKey("buildingProductItemId");
		private static DicKey	__id = new DicKey("id");
		private static DicKey	__m_value = new DicKey("value");
		private static DicKey	__incrementable = new DicKey("incrementable");
		private static DicKey	__description = new DicKey("desc");
		private static DicKey	__progress = new DicKey("prog");

		#endregion

		public override string GetDescription()
		{
			// The building filter is tested before the item filter. GetTargetValue supplies the
			// final format argument in all four cases.
			if(building == null)
			{
				// Item only: argument 0 is the item's name and argument 1 is the target value.
				if(item != null)
					return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_CREATE_PRODUCT_WITH_PRODUCT), item.item.name, GetTargetValue());
				else
					return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_CREATE_PRODUCT_ANY), GetTargetValue());
			}
			else
			{
				// Building and item together: building name, item name and target value are passed
				// in that order.
				if(item != null)
					return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_CREATE_PRODUCT_WITH_BUILDING_AND_PRODUCT), building.name, item.item.name, GetTargetValue());
				else
					return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_CREATE_PRODUCT_WITH_BUILDING), building.name, GetTargetValue());
			}
		}
	}
}
