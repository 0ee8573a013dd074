/*
 * Holds how one building type affects another, one value per ordered pair of types. An internal
 * indexer stores each definition under a key packed from the two type ids. The static Get caches
 * that indexer on first use and asks it for a pair. A missing pair yields a shared Null definition
 * whose value is zero, so callers never receive null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Models.Defs
{
	internal class BuildingTypeEffectIndexer : Indexer<BuildingTypeEffectDef>
	{
		private Dictionary<int,BuildingTypeEffectDef> m_dic = new Dictionary<int, BuildingTypeEffectDef>();

		public override void OnAddElement(BuildingTypeEffectDef o)
		{
			// The source id fills the high bits and the target id the low 8, for example 3 and 5
			// give 773. A later definition for the same pair overwrites the earlier one.
			this.m_dic[(o.buildingType.id << 8)|o.targetType.id] = o;
		}

		public override void OnRemoveElement(BuildingTypeEffectDef o)
		{
			this.m_dic.Remove((o.buildingType.id << 8)|o.targetType.id);
		}

		public BuildingTypeEffectDef Get(BuildingTypeDef type1,BuildingTypeDef type2)
		{
			BuildingTypeEffectDef e;
			if (this.m_dic.TryGetValue((type1.id<<8)|type2.id,out e))
			{
				return e;
			}
			// Returning the zero-valued Null lets callers read value directly without a null
			// check.
			return BuildingTypeEffectDef.Null;
		}
	}

	/// <summary>
	/// 建物タイプ間の影響定義
	/// どの建物タイプの影響 →  どの建物タイプへの影響
	/// </summary>
	[StaticSerializable]
	public class BuildingTypeEffectDef : Def<BuildingTypeEffectDef>, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		public static readonly BuildingTypeEffectDef Null;

		[SerializableField("buildingTypeId")]	private Def<BuildingTypeDef>.Ref		m_buildingType;
		[SerializableField("targetTypeId")]		private Def<BuildingTypeDef>.Ref		m_targetTypeId;
		[SerializableField("effect", "自身への影響")] protected XorFloat					 m_value;

		public BuildingTypeDef	buildingType						=> this.m_buildingType.Value;
		public BuildingTypeDef	targetType							=> this.m_targetTypeId.Value;
		public float			value								=> this.m_value;
		/// <summary>
		/// Reads the same stored number as value.
		/// </summary>
		public float			rateForOthers						=> this.m_value;

		private static BuildingTypeEffectIndexer s_buildingTypeEffectIndexer = null;

		public BuildingTypeEffectDef()
		{
		}

		private BuildingTypeEffectDef(float rate)
		{
			this.m_value = (XorFloat)rate;
		}

		static BuildingTypeEffectDef()
		{
			// Builds the shared Null once, with rate 0 and no type references.
			Null = new BuildingTypeEffectDef(0.0f);
		}

		public static BuildingTypeEffectDef Get(BuildingTypeDef type1, BuildingTypeDef type2)
		{
			if(s_buildingTypeEffectIndexer == null)
			{
				// Fetched only on the first call and kept in a static field for every later
				// lookup.
				s_buildingTypeEffectIndexer = Indexer<BuildingTypeEffectIndexer>();
			}
			return s_buildingTypeEffectIndexer.Get(type1,type2);
		}
	}
}
