/*
 * Condition on how many of one item the user owns, with value as the count to reach. Deserialize
 * first reads the itemId key into an item reference, then the optional shared keys.
 * GetCurrentValue resolves that reference in the user's item collection and takes its count, so
 * the base IsValid compares the owned count with value.
 */
using System;
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	[StaticSerializableAttribute]
	[SubClassAttribute(ConditionType.ITEM)]
	public class ItemCondition : TargetUserCondtion, IStaticSerializable
	{
		/// <summary>
		/// Reference to the item definition whose count is checked. It stays null when the itemId
		/// node is missing or null.
		/// </summary>
		[SerializableFieldAttribute("itemId")]
		protected Def<ItemDef>.Ref m_item;

		public ItemCondition(){}
		
		private static DicKey __m_item = new DicKey("itemId");
		private static DicKey __id = new DicKey("id");
		private static DicKey __m_value = new DicKey("value");
		private static DicKey __incrementable = new DicKey("incrementable");
		private static DicKey __description = new DicKey("desc");
		private static DicKey __progress = new DicKey("prog");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			IDeserializationRoot __temp_value;
			__temp_value = dic.Push(__m_item);
			m_item = __temp_value != null && !__temp_value.isNull ? new Def<ItemDef>.Ref(new XorInt(Convert.ToInt32(__temp_value.intValue), ctx)) : null;
			dic.Pop();
			
			if (dic.TryPush(__id)) {
				__temp_value = dic;
				id = __temp_value.intValue;
				dic.Pop();
			}
			if (dic.TryPush(__m_value)) {
				__temp_value = dic; 
				m_value = (XorLong) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), __temp_value);
				dic.Pop();
			}
			if (dic.TryPush(__incrementable)) {
				__temp_value = dic;
				incrementable = __temp_value.boolValue;
				dic.Pop();
			}
			if (dic.TryPush(__description)) {
				__temp_value = dic;
				description = (__temp_value.isString) ? __temp_value.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), __temp_value);
				dic.Pop();
			}
			if (dic.TryPush(__progress)) {
				__temp_value = dic;
				progress = (__temp_value.isString) ? __temp_value.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), __temp_value);
				dic.Pop();
			}
		}

		public override long GetCurrentValue(UserModel user)
		{
			ItemModel item = user.items.Get(m_item.Value);
			
			// An item the user does not hold counts as 0. With value 5, the condition stays unmet
			// until five are owned.
			return item != null ? item.Count : 0;
		}
	}
}
