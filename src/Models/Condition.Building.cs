/*
 * Defines building-based mission and placement conditions. Each one fills its fields through
 * ObjSerializer.DeserializeFields and reports a current value against a target value for a user.
 * The level-up condition counts qualifying buildings of one def and picks the strongest of them as
 * its target. If the user owns none, it falls back to the building that this def is promoted from.
 * The broken-state conditions scan the user's abilitied buildings with IsBrokenRestore, and the
 * other conditions test for a passive skill type or for placement on a field type in the user's
 * area.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Message;
using UnityEngine;


using President.Common;
using President.Models;
using President.Models.Defs;
using hashmap=System.Collections.Generic.Dictionary<int, object>;

namespace President.Models
{
	/// <summary><c>LevelUpBuildingCondition</c> : </summary>
	[SubClass(typeof(ConditionType), (long)ConditionType.LEVELUP_BUILDING)]
	[StaticSerializable]
	public partial class LevelUpBuildingCondition : BuildingCondition, IStaticSerializable, IPlacementCondition
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		[Optional]
		[SerializableField("buildinglevel")]
		protected XorInt m_buildingLevel = 1;//持っていることが条件の建物Lv

		public int buildingLevel
		{
			get { return m_buildingLevel; }
		}

		public override string GetDescription()
		{
			string buff = string.Empty;
			// Above level 1, the message gets both the building name and the level. Otherwise the
			// rank-up message gets only the name.
			if(m_buildingLevel > 1)
			{
				string desc = GameString.GetString(global::Message.Common_msg.MISSION_TRIGGER_LEVELUP_BUILDING);
				buff = string.Format(desc,building.name,m_buildingLevel);
			}
			else
			{
				string desc = GameString.GetString(global::Message.Common_msg.MISSION_TRIGGER_RANKUP_BUILDING);
				buff = string.Format(desc, building.name);
			}

			return buff;
		}

		public override string GetProgressDescription(MissionModel mission)		{ return string.Empty; }
		public override long GetTargetValue() { return 1; }

		public override BuildingModel GetTarget(UserModel user)
		{
			// Takes the highest-level building of this def, with ties broken by current people
			// through BuildingLevelComparer. MaxOrDefault gives null when the user owns none.
			var buildings = user.buildings.defIndexer.Get(m_building.Value);
			var result = buildings.MaxOrDefault(new BuildingLevelComparer());
			// When nothing of this def is owned, the first promotion def that targets this
			// building supplies its main building parameter. The highest-level owned building with
			// exactly that parameter becomes the target, and the result stays null if none
			// matches.
			if (result == null)
			{
				//建設予定に無いか精査する　先行建設処理
				IEnumerable<BuildingPromotionDef> defs = BuildingPromotionDef.GetTarget(building);
				BuildingParameterDef beforeBuilding = defs.Select(x=>x.mainBuilding).FirstOrDefault();
				if (beforeBuilding != null) {
					result = user.buildings.defIndexer.Get(beforeBuilding.building).Where(x=>x.buildingParam==beforeBuilding).MaxOrDefault(new BuildingLevelComparer());
				}
				
			}
			return result;
		}

		/// <summary>
		/// 指定の建物が指定のレベル以上に成っている総数
		/// </summary>
		/// <param name="user"></param>
		/// <returns></returns>
		public override long GetCurrentValue(UserModel user)
		{
			// A missing building def throws instead of counting zero.
			if (building == null) throw new InvalidOperationException(string.Format("Levelup mission target not Found. condtion id {0}", this.id));

			// A building counts only if it is completed, not awaiting promotion, has enough
			// resource, and is at or above the required level. For example, with a required level
			// of 3 and otherwise qualifying buildings at levels 2, 3 and 5, the result is 2.
			var result=user.buildings.Gets(m_building.Value).Count(
				x => x.completed && !x.toBePromoted &&
					x.hasEnoughResource &&
					!(x.level < m_buildingLevel));
			return result;
		}

		/// <summary>
		/// Orders by level first, then by GetCurrentPeople. Of two level-4 buildings with 10 and 30
		/// people, the one with 30 compares greater.
		/// </summary>
		private class BuildingLevelComparer : IComparer<BuildingModel>
		{
			public int Compare(BuildingModel max, BuildingModel next)
			{
				var level = max.level.CompareTo(next.level);
				return level == 0 ? max.GetCurrentPeople().CompareTo(next.GetCurrentPeople()) : level;
			}
		}
	}

	/// <summary><c>HasBrokenCondition</c> : </summary>
	[StaticSerializable]
	[SubClass(typeof(ConditionType), (long)ConditionType.HAS_BROKEN)]
	public partial class HasBrokenCondition : BuildingCondition, IStaticSerializable, IPlacementCondition
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		public override string GetDescription()	{ return GameString.GetString(Message.Common_msg.MISSION_TRIGGER_HAS_BROKEN); }
		public override string GetProgressDescription(MissionModel mission)	{ return string.Empty; }
		public override long GetTargetValue() { return 1; }

		public override long GetCurrentValue(UserModel user)
		{
			var buildings = user.buildings.abilitiedBuildings[user];
			var hasbroken = buildings.Where(x =>
				BuildingAbilityExtensions.IsBrokenRestore(x, false));

			// Returns the condition's own value, not 1, as soon as any abilitied building is
			// broken, and 0 otherwise.
			return hasbroken.Any() ? value : 0;
		}

	}

	/// <summary><c>HasNotBrokenCondition</c> : </summary>
	[StaticSerializable]
	[SubClass(typeof(ConditionType), (long)ConditionType.HAS_NOT_BROKEN)]
	public partial class HasNotBrokenCondition : BuildingCondition, IStaticSerializable, IPlacementCondition
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		public override string GetDescription(){ return GameString.GetString(Message.Common_msg.MISSION_TRIGGER_HAS_BROKEN); }
		public override string GetProgressDescription(MissionModel mission) { return string.Empty; }

		/// <summary>
		/// The target is the first broken abilitied building, or null when none is broken.
		/// </summary>
		public override BuildingModel GetTarget(UserModel user)
		{
			var buildings = user.buildings.abilitiedBuildings[user];
			var hasbroken = buildings.FirstOrDefault(
				x => BuildingAbilityExtensions.IsBrokenRestore(x, false));
			return hasbroken;
		}

		public override long GetCurrentValue(UserModel user)
		{
			var buildings = user.buildings.abilitiedBuildings[user];
			var hasbroken = buildings.Where(x =>
				BuildingAbilityExtensions.IsBrokenRestore(x, false));

			// Inverse of HasBrokenCondition: it yields value only while no abilitied building is
			// broken and drops to 0 once one is.
			return hasbroken.Any() ? 0 : value;

		}

	}

	/// <summary><c>PassiveSkillBuildingCondition</c> : </summary>
	[StaticSerializable]
	[SubClass(typeof(ConditionType), (long)ConditionType.PASSIVE_SKILL_BUILDING)]
	public partial class PassiveSkillBuildingCondition : BuildingCondition, IStaticSerializable, IPlacementCondition
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		[SerializableField("skillType")]
		protected PassiveSkillType m_type;

		public PassiveSkillType type
		{
			get { return m_type; }
		}

		public override long GetTargetValue() { return 1; }
		public override long GetCurrentValue(UserModel user)
		{
			// Starts from the buildings indexed under this skill type, then rechecks each with
			// HasAnySkill. Returns value when at least one remains.
			var buildings = user.buildings.passiveSkillTypes[user].Get(type)
				.Where(x => x.HasAnySkill(this.type));
			return buildings.Any() ? value : 0;
		}
	}

	/// <summary><c>HasPlaceFieldtypeBuilding</c> : </summary>
	[SubClass(typeof(ConditionType), (long)ConditionType.HAS_PLACE_FIELD_TYPE_BUILDING)]
	[StaticSerializable]
	public partial class HasPlaceFieldtypeBuilding : BuildingCondition, IStaticSerializable, IPlacementCondition
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		[SerializableField("fieldId","指定フィールドタイプ")]
		protected Def<FieldTypeDef>.Ref m_field;//条件となるフィールド

		public FieldTypeDef field { get { return m_field.Value; } }

		public override string GetDescription()
		{
			// With a building def set, the message names that building. Otherwise it names the
			// building parameter's building and its level through a separate message.
			if (building != null) {
				return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PLACE_FIELDTYPE),building.name,field.name);
			}
			return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PLACE_FIELDTYPE_PARAM), 
				buildingParameter.building.name, field.name, buildingParameter.level);
		}
		public override string GetProgressDescription(MissionModel mission)		{ return string.Empty; }
		public override long GetTargetValue() { return 1; }
		public override long GetCurrentValue(UserModel user)
		{
			AreaFieldTypeDef	areaField = AreaFieldTypeDef.GetArea(user.area.def);
			IEnumerable<BuildingModel> targetbuildings;
			// A set m_building matches every completed building of that def. Otherwise only
			// completed buildings with exactly m_buildingParameter match.
			if (m_building != null)
			{
				targetbuildings = user.buildings.defIndexer.Get(m_building.Value).Where(x => x.completed);
			}
			else {
				targetbuildings = user.buildings.defIndexer.Get(m_buildingParameter.Value.building).Where(x => x.buildingParam == m_buildingParameter.Value&&x.completed);
			}
			//設置されているもの
			var hasPlaced = targetbuildings.Any(b => b.GetArea().Any(x => field == areaField.GetFieldType((Round.ToInt(x.x)), Round.ToInt(x.y))));
			return hasPlaced ? 1 : 0;

		}

	}
}
