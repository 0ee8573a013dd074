/*
 * Runs a building's active skill that adds attack to nearby happenings. The constructor sorts the
 * rescue targets by area distance from the casting building and splits the skill's hit count among
 * them. It then stores one serialized record per happening. Preparation checks that every recorded
 * happening still exists. Execution emits the skill invocation with the affected buildings,
 * updates each happening from its record with the skill's staff, and then emits the rescue event.
 */
using System;
using System.Linq;

namespace President.Models
{
	/// <summary>
	/// ハプニング救助
	/// </summary>
	[PresidentActionAttribute(ActionType.BuildingSkill_happeningSupport)]
	[MultiPlayActionAttribute(false)]
	public class RescueHappeningAction : ActiveSkillAction
	{
		[SerializableField("userHappenings")]
		protected System.Collections.Generic.List<HappeningResuceSendData> m_userHappenings
			= new System.Collections.Generic.List<HappeningResuceSendData>();

		/// <summary>
		/// One record per targeted happening, kept with the action. The numbers are held as XorInt
		/// and read back as plain ints.
		/// </summary>
		public class HappeningResuceSendData
		{
			[SerializableField("userHappeningId")]
			protected XorInt m_userHappeningId;
			[SerializableField("reduceValue", desc: "与えた総ダメージ")]
			protected XorInt m_reduceValue;
			[SerializableField("attackValue", desc: "再設定するattackValue")]
			protected XorInt m_attackValue;
			[SerializableField("timeElapsedForGrowing", desc: "ハプニングが経過した時間間隔(領域拡大用)。スピードが更新される度に変更されます")]
			protected System.TimeSpan m_timeElapsedForGrowing;

			public HappeningResuceSendData()
			{
			}

			public HappeningResuceSendData(int id, int reduce, int attack, System.TimeSpan elapsed)
			{
				m_userHappeningId = id;
				m_reduceValue = reduce;
				m_attackValue = attack;
				m_timeElapsedForGrowing = elapsed;
			}

			public int userHappeningId { get { return m_userHappeningId; } }
			public int reduceValue { get { return m_reduceValue; } }
			public int attackValue { get { return m_attackValue; } }
			public System.TimeSpan timeElapsedForGrowing { get { return m_timeElapsedForGrowing; } }
		}

		public RescueHappeningAction()
		{
		}

		/// <summary>
		/// 施設の救済
		/// </summary>
		public RescueHappeningAction(BuildingModel building)
			: base(building)
		{
			var skill = building.activeSkill as Skills.SupportHappeningHpSkill;

			// Nearest first, so when there are fewer hits than targets, the closest happenings
			// receive them.
			var happenings = building.GetRescueBuildings().ToList();
			happenings.Sort((x, y) =>
				{
					float leftDistance = x.GetArea().Distance(building.GetArea());
					float rightDistance = y.GetArea().Distance(building.GetArea());

					return leftDistance.CompareTo(rightDistance);
				});

			var happening = happenings.Select(x => x.happening).ToArray();
			if (happening.Any())
			{

				// Every happening starts at zero hits, so each one still gets a record with no
				// added attack. A duplicate happening key would make ToDictionary throw.
				var hpenninHash = happening.ToDictionary(x => x, x => 0);
				for (int i = 0; i < skill.skillParam.count; i++)
				{
					// Round robin: 5 hits over 2 happenings gives 3 to the nearest and 2 to the
					// next. Each hit adds skillParam.value to the attack value.
					hpenninHash[happening[i % happening.Length]]++;
				}

				foreach (var kv in hpenninHash)
				{
					m_userHappenings.Add(
						SetSpeedInfo(
							kv.Key, kv.Value * (int)skill.skillParam.value,
							skill.skillParam.areaAttackValue)
					);
				}
			}
		}

		public System.Collections.Generic.List<HappeningResuceSendData> userHappenings
		{
			get { return m_userHappenings; }
		}

		/// <summary>
		/// The caller passes the added attack second and the skill's areaAttackValue third, as the
		/// base of the reduce value.
		/// </summary>
		protected HappeningResuceSendData SetSpeedInfo(HappeningModel happening, int addAttackValue, int reduce)
		{
			var _reduceValue = reduce;
			var _attackValue = happening.attackValue + addAttackValue;
			var _elapsed = happening.GetTimeElapsedForGrowing();
			var _id = happening.userHappeningId;
			// Counts damage already dealt: attack 10 with 4 attacks so far and a base of 5 gives a
			// reduce value of 5 + 40 = 45.
			if (happening.attackValue != 0)
			{
				_reduceValue += (happening.GetAttackCount() * happening.attackValue);
			}

			return new HappeningResuceSendData(
				_id, _reduceValue, _attackValue, _elapsed
			);
		}

		/// <summary>
		/// Fails the whole action if any recorded happening is gone from the session. An empty
		/// record list passes.
		/// </summary>
		public override bool PrepareImpl(UserModel user)
		{
			foreach (var userHappening in m_userHappenings)
			{
				if (!currentSession.happenings.Any(
					x => x.userHappeningId == userHappening.userHappeningId)
				){
					return false;
				}
			}

			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var targetBuilding = GetValue(user.buildings);

			// A lazy query, resolved by ToList below, that maps each record to its happening's
			// building through userIdHappenings.
			var extra = userHappenings.Select(x => currentSession.happenings.userIdHappenings[x.userHappeningId].building);

			user.Emit(UserModel.EventType.SKILL_INVOKE, new Grid.SkillInvokeContext(
				targetBuilding,
				extra.ToList()
			));

			// Each happening is fetched by the string form of its id. Its building is then updated
			// with the record and the casting skill's staff.
			foreach (var item in userHappenings.ToArray())
			{
				var h = currentSession.happenings.GetByHash(item.userHappeningId.ToString());

				h.building.UpdateHappening(item, targetBuilding.activeSkill.descDef.staff);
			}

			user.Emit(UserModel.EventType.TROUBLE_RESCUE, targetBuilding);
			currentSession.SetDirty();
			return true;
		}
	}

	static class RescueHappeningActionExtensions
	{
		public static RescueHappeningAction Rescue(this IHasUserExecutor user, BuildingModel model)
		{
			RescueHappeningAction action = new RescueHappeningAction(model);
			return UserActionExecutions.Execute(user, action);
		}
	}
}
