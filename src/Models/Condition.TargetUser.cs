/*
 * Defines mission conditions evaluated against a target user. Mob conditions advance when a
 * MobController.MobEvent passed to CanProgress matches the subclass's event type and, if one is
 * set, the mob definition. Building conditions instead compute progress directly from the user's
 * owned buildings, with a target value of 1 and a current value of 1 or 0. Mob subclasses check
 * the event type first, then defer to MobCondition, which checks the mob and then
 * TargetUserCondtion.
 */
using System.Linq;
using System.Text;
using President.Models.Defs;

namespace President.Models
{
	public abstract class MobCondition : TargetUserCondtion
	{
		/// <summary>
		/// Optional; when absent, mob is null and events from any mob match.
		/// </summary>
		[Optional]
		[DontSerializeNull]
		[SerializableField("mobId")]
		protected MobDef.Ref m_mob;

		protected MobCondition()
		{
		}

		public MobDef mob
		{
			get { return m_mob == null ? null : m_mob.Value; }
		}

		public override SpriteRepresentation GetIcon()
		{
			return null;
		}

		public override bool CanProgress(object param)
		{
			var evt = param as MobController.MobEvent;
			if (null == evt)
				return false;

			// A null mob accepts every mob; otherwise the event's mob definition must be the
			// configured one.
			if (null != mob && mob != evt.mob.def)
				return false;

			return base.CanProgress(param);
		}

		/// <summary>
		/// Mob progress is read from the mission in GetProgressDescription, not derived from user
		/// state, so this stays 0.
		/// </summary>
		public override long GetCurrentValue(UserModel user)
		{
			return 0;
		}

		public override string GetProgressDescription(MissionModel mission)
		{
			var msg = GameString.GetString(Message.Common_msg.MISSION_TRIGGER_MOB_PROGRESS);
			// Remaining count, e.g. target 5 with progress 2 gives 3. A negative stored progress
			// is treated as 0, and progress past the target is clamped to 0 on the next line.
			var count = GetTargetValue() - System.Math.Max(0, mission.GetProgress(this).value);
			var desc = string.Format(msg, System.Math.Max(0, count));
			return desc;
		}
	}

	// 몹 누르기
	[StaticSerializable]
    [SubClass(ConditionType.MOB_TAP)]
	public class TapMobCondition : MobCondition
	{
		public TapMobCondition()
		{
		}

		public override string GetDescription()
		{
			// The ANY template is used when no specific mob is configured.
			var msg = GameString.GetString(mob == null ? Message.Common_msg.MISSION_TRIGGER_MOB_TAP_ANY : Message.Common_msg.MISSION_TRIGGER_MOB_TAP);
			var desc = string.Format(msg, value);

			return desc;
		}

		public override bool CanProgress(object param)
		{
			var evt = param as MobController.MobEvent;
			// Only TAP events pass here; the base then repeats the cast and applies the mob check.
			if (null == evt || evt.type != MobController.MobEvent.Type.TAP)
				return false;

			return base.CanProgress(param);
		}
	}

	// 몹으로 멈춘 시설들 쓰러뜨리기
	[StaticSerializable]
    [SubClass(ConditionType.MOB_RECOVER_STALL)]
	public class RecoverStallMobCondition : MobCondition
	{
		public RecoverStallMobCondition()
		{
		}

		public override string GetDescription()
		{
			var msg = GameString.GetString(mob == null ? Message.Common_msg.MISSION_TRIGGER_MOB_RECOVER_STALL_ANY : Message.Common_msg.MISSION_TRIGGER_MOB_RECOVER_STALL);
			var desc = string.Format(msg, value);

			return desc;
		}

		public override bool CanProgress(object param)
		{
			// Only RECOVER_STALL events pass before the shared mob check.
			var evt = param as MobController.MobEvent;
			if (null == evt || evt.type != MobController.MobEvent.Type.RECOVER_STALL)
				return false;

			return base.CanProgress(param);
		}
	}

	[StaticSerializable]
	[SubClass(ConditionType.SUPPORTED_BUILDING)]
	public class SupportedBuildingCondition : TargetUserCondtion, IPlacementCondition
	{
		[SerializableField("targetId")]
		[Optional]
		protected BuildingDef.Ref m_target;

		[SerializableField("targetType")]
		[Optional]
		protected BuildingTypeDef.Ref m_targetType;

		[SerializableField("supporterId")]
		[Optional]
		protected BuildingDef.Ref m_supporter;

		[SerializableField("supporterType")]
		[Optional]
		protected BuildingTypeDef.Ref m_supporterType;

		public SupportedBuildingCondition()
		{
		}

		/// <summary>
		/// Built fresh on each access from the optional id and type refs, matching only completed
		/// buildings.
		/// </summary>
		protected BuildingMatcher target
		{
			get { return new BuildingMatcher(m_target, m_targetType, BuildingMatcherState.COMPLETED); }
		}

		protected BuildingMatcher supporter
		{
			get { return new BuildingMatcher(m_supporter, m_supporterType, BuildingMatcherState.COMPLETED); }
		}

		public override string GetDescription()
		{
			var msg = GameString.GetString(Message.Common_msg.MISSION_TRIGGER_SUPPORT_BUILDING);
			return string.Format(msg, target.GetMatchName(), supporter.GetMatchName(), value);
		}

		public BuildingModel GetTarget(UserModel user)
		{
			return target.FirstOrDefault(target.GetCandidates(user).Own(user));
		}

		public override long GetTargetValue()
		{
			return 1;
		}

		public override long GetCurrentValue(UserModel user)
		{
			// Complete when any owned completed target has at least value matching completed
			// supporters. E.g. value 2 and a target with 3 matching supporters gives 1.
			var completed = target.GetAll(target.GetCandidates(user).Own(user))
				.Any(x => supporter.GetAll(x.supporters).Count() >= value);
			return completed ? 1 : 0;
		}
	}

	[StaticSerializable]
	[SubClass(ConditionType.UNSUPPORTED_BUILDING)]
	public class UnsupportedBuildingCondition : TargetUserCondtion, IPlacementCondition
	{
		[SerializableField("targetId")]
		[Optional]
		protected BuildingDef.Ref m_target;

		[SerializableField("targetType")]
		[Optional]
		protected BuildingTypeDef.Ref m_targetType;

		[SerializableField("supporterId")]
		[Optional]
		protected BuildingDef.Ref m_supporter;

		[SerializableField("supporterType")]
		[Optional]
		protected BuildingTypeDef.Ref m_supporterType;

		public UnsupportedBuildingCondition()
		{
		}

		protected BuildingMatcher target
		{
			get { return new BuildingMatcher(m_target, m_targetType, BuildingMatcherState.COMPLETED); }
		}

		protected BuildingMatcher supporter
		{
			get { return new BuildingMatcher(m_supporter, m_supporterType, BuildingMatcherState.COMPLETED); }
		}

		public override string GetDescription()
		{
			var msg = GameString.GetString(Message.Common_msg.MISSION_TRIGGER_UNSUPPORT_BUILDING);
			return string.Format(msg, target.GetMatchName(), supporter.GetMatchName());
		}

		public BuildingModel GetTarget(UserModel user)
		{
			var targets = target.GetAll(target.GetCandidates(user).Own(user)).ToList();
			// With no owned targets this returns null, which GetCurrentValue counts as complete.
			if (!targets.Any()) return null;

			// Returns the first target that still has a matching supporter; null means none are
			// supported.
			return targets.FirstOrDefault(b => supporter.FirstOrDefault(b.supporters) != null);
		}

		public override long GetTargetValue()
		{
			return 1;
		}

		public override long GetCurrentValue(UserModel user)
		{
			// Complete exactly when GetTarget finds no supported target.
			bool completed = GetTarget(user) == null;
			return completed ? 1 : 0;
		}
	}

	[StaticSerializable]
	[SubClass(ConditionType.POWERUP_WATER)]
	public class PowerupWaterCondition : TargetUserCondtion, IPlacementCondition
	{
		public PowerupWaterCondition()
		{
		}

		public override string GetDescription()
		{
			return GameString.GetString(Message.Common_msg.MISSION_TRIGGER_POWERUP_WATER);
		}

		public override long GetTargetValue()
		{
			return 1;
		}

		public override long GetCurrentValue(UserModel user)
		{
			// The supplier collection is indexed by the user itself.
			var waterSuppliers = user.buildings.waterSuppliers[user];
			// Requires a single supplier that both has water and is connected to an enhancer.
			var waterPowerupCompleted = waterSuppliers.Any(x=>x.hasWater && x.isConnectedToWaterEnhancer);
			return waterPowerupCompleted ? 1 : 0;
		}

		public BuildingModel GetTarget(UserModel user)
		{
			var waterSuppliers = user.buildings.waterSuppliers[user];
			// Picks the first supplier with water, whether or not it is connected to an enhancer.
			return waterSuppliers.FirstOrDefault(x=>x.hasWater);
		}
	}
}
