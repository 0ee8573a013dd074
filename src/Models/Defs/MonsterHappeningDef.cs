/*
 * Defines the monster happening, registered for HappeningType.MONSTER, with a size defaulting to
 * 2, a subtype string, and MonsterBrokenBuildingAbilityModel as its unsupported-ability result.
 */
using System;
using Message;
using UnityEngine;

namespace President.Models.Defs
{
	[SubClass(HappeningType.MONSTER), StaticSerializable]
	public class MonsterHappeningDef : HappeningDef
	{
		[SerializableField("size"), TemporaryOptional]
		protected XorInt m_size = (XorInt)2;

		[SerializableField("subType", "種別詳細(腹ぺことキング等"), TemporaryOptional]
		protected string m_subType;
		
		public int size { get { return (int)m_size; } }
		public string subType { get { return m_subType; } }

		public override BuildingAbilityModel GetUnsupportAbilityModel(DateTime time, string hash)
		{
			return new MonsterBrokenBuildingAbilityModel(time, hash);
		}
		
		public override string completeTitle { get { return ConstantsDef.Instance.fireCompleteTitle;} }

		public bool IsTargetBuilding(BuildingModel building)
		{
			// Only buildings whose def type id is exactly 1 qualify.
			return building.def.type.id == 1;
		}
	}
}
