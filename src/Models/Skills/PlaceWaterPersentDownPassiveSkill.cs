/*
 * Rebuilds a water skill that uses PercentDown arithmetic from a keyed deserialization tree. The
 * reads run in a fixed order. skillParam, skillId and condition are pushed unconditionally, while
 * level, effectedBuildingType and description are read only after a successful TryPush, so missing
 * keys leave those fields unchanged. Each push is matched by a Pop, returning the cursor to this
 * object's node.
 */
namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.PLACE_FIELDTYPE_ENERGY_WATER_PERSENT_DOWN)]
	[StaticSerializable]
	public class PlaceWaterPersentDownPassiveSkill : PlaceWaterPassiveSkill<PercentDown>, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot dic2 = null;
			dic2 = dic.Push(__m_skillParam);
			{
				// skillParam is read as the concrete AddSkillParam type through DeserializeImpl.
				this.m_skillParam = (PlaceFieldTypePassiveSkill.AddSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(PlaceFieldTypePassiveSkill.AddSkillParam), dic2);
			}
			dic.Pop();
			if (dic.TryPush(__m_level))
			{
				var dic3 = (dic);
				{
					// The raw integer is combined with the context into an XorInt before being
					// stored in m_level.
					this.m_level = new XorInt(dic3.intValue, ctx);
				}
				dic.Pop();
			}
			dic2 = dic.Push(__m_DescDef);
			{
				// Either a missing node or a null value makes m_DescDef null.
				this.m_DescDef = dic2 == null || dic2.isNull ? null : new Def<President.Models.Defs.PassiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(dic2.intValue), ctx));
			}
			dic.Pop();
			dic2 = dic.Push(__m_condition);
			{
				this.m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), dic2);
			}
			dic.Pop();
			if (dic.TryPush(__m_effectedBuildingType))
			{
				var dic3 = (dic);
				{
					this.m_effectedBuildingType = (EffectedBuildingType)ObjSerializer.DeserializeEnum(ctx, typeof(EffectedBuildingType), dic3);
				}
				dic.Pop();
			}
			if (dic.TryPush(__m_description))
			{
				var dic3 = (dic);
				{
					this.m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic3);
				}
				dic.Pop();
			}
		}
		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey __m_description = new DicKey("description");
	}
}
