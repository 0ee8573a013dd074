/*
 * Defines building active skills that check their targets and then pass the actual effect to a
 * UserModel method through PriceCheck. Each skill reads a nested BuildingsSkillParam block from
 * serialized definition data and uses it for its description text and its checks. The coin skills
 * call HasEffect inside Invoke; when it fails they show the first not-invokable staff message. The
 * item skills instead check inventory capacity in multiplayer sessions and ask the player to
 * confirm. Every branch here that skips the effect calls PrepareActiveSkill, and each PriceCheck
 * call gets PrepareActiveSkill as its second callback.
 */
using UnityEngine;

namespace President.Models.Skills
{
	using System.Collections.Generic;
	using System.Linq;
	using President.Models.Defs;
	using President.Models.Skills;

	[StaticSerializable]
	[SubClass(SkillType.GET_COIN_RANGE_COMMERCIAL)]
	/// <summary>
	/// 建物の効果範囲にある商業施設から資金を得る
	/// </summary>
	public class GetCoinRangeBuildingTypesSkill : BuildingActiveSkill {
		/// <summary>
		/// Parameter block filled from serialized data; of its fields, only time and buildingTypes
		/// are read by the code here.
		/// </summary>
		public class BuildingsSkillParam {
			[SerializableField("buildingTypes", "建物Types")]
			protected List<Def<BuildingTypeDef>.Ref> m_buildingTypes;

			/// <summary>
			/// 建物Types
			/// </summary>
			public List<BuildingTypeDef> buildingTypes { get { return m_buildingTypes.Select(x => x.Value).ToList(); } }


			[SerializableField("value", "加速倍率")]
			protected XorFloat m_value;

			/// <summary>
			/// 加速倍率
			/// </summary>
			public float value { get { return m_value; } }

			[SerializableField("time", "効果時間")]
			protected System.TimeSpan m_time;

			/// <summary>
			/// 効果時間
			/// </summary>
			public System.TimeSpan time { get { return m_time; } }


			[SerializableField("effectPassive", "パッシブスキルの影響を受ける")]
			[OptionalField]
			protected bool m_effectPassive = false;

			/// <summary>
			/// パッシブスキルの影響を受ける
			/// </summary>
			public bool effectPassive { get { return m_effectPassive; } }
		}

		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;

		public BuildingsSkillParam skillParam {
			get { return m_skillParam; }
		}

		protected override string GetDescription() {
			// The duration is cast to int, which truncates: 90.7 seconds formats as 90.
			return string.Format(descDef.description, (int)skillParam.time.TotalSeconds);
		}

		public override bool HasEffect(UserModel user, BuildingModel building) {
			// Under the version check the candidates are all of user.buildings; otherwise they are
			// only the entries keyed by this user in userBuildings.
			var targetBuildings = VersionContext.IsCompatibleWith(App.VersionNumber.ChangeActiveSkillTargetUser) ? user.buildings.ToList() : user.buildings.userBuildings[user].ToList();
			var buildings = targetBuildings
				.Available() // 未完成でない（工事中でない）
				.Where(x => x != building) // 自己を除く（自己にはコイン取得できない）
				.Where(x => skillParam.buildingTypes.Any(y => y == x.def.type)) // 商業施設２
				.Where(x => building.GetEffectArea().IsCollided(x.GetArea()));
			// The base check runs only when at least one target exists, because && short-circuits.
			return buildings.Any() && base.HasEffect(user, building);
		}

		/// <summary>
		/// 起動
		/// </summary>
		public override void Invoke(UserModel user, BuildingModel building) {
			if (HasEffect(user, building)) {
				// PriceCheck receives the coin effect as the first callback and PrepareActiveSkill
				// as the second.
				PriceCheck(user, building, () => {
					user.GetCoinBuildingTypesSkill(building);
				},
				() => building.PrepareActiveSkill()
				);
			} else {
				// Only the first message in the list is ever shown, so the list must not be empty
				// when the skill cannot be invoked.
				var message = descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message, () => { });
				// Called right after the dialog opens, not from its close callback, which does
				// nothing.
				building.PrepareActiveSkill();
			}
		}

		public override bool isEffectCoinFromTargetBuildings {
			get { return true; }
		}

	}

	[StaticSerializable]
	[SubClass(SkillType.GET_COIN_ALL_RANGE_COMMERCIAL)]
	/// <summary>
	/// 建物の効果範囲にある建物から資金を得る
	/// </summary>
	public class GetCoinAreaBuildingIdsSkill : BuildingActiveSkill {
		public class BuildingsSkillParam {
			[SerializableField("buildingTypes", "建物Types")]
			[OptionalField]
			protected List<Def<BuildingTypeDef>.Ref> m_buildingTypes;

			/// <summary>
			/// 建物Types
			/// </summary>
			public List<BuildingTypeDef> buildingTypes { get { return m_buildingTypes == null ? null : m_buildingTypes.Select(x => x.Value).ToList(); } }

			[SerializableField("buildingIds", "建物IDs")]
			protected List<Def<BuildingDef>.Ref> m_buildingIds;

			/// <summary>
			/// 建物ID
			/// </summary>
			public List<BuildingDef> buildingIds { get { return m_buildingIds.Select(x => x.Value).ToList(); } }

			[SerializableField("value", "加速倍率")]
			protected XorFloat m_value;

			/// <summary>
			/// 加速倍率
			/// </summary>
			public float value { get { return m_value; } }

			[SerializableField("time", "効果時間")]
			protected System.TimeSpan m_time;

			/// <summary>
			/// 効果時間
			/// </summary>
			public System.TimeSpan time { get { return m_time; } }


			[SerializableField("effectPassive", "パッシブスキルの影響を受ける")]
			[OptionalField]
			protected bool m_effectPassive = false;

			/// <summary>
			/// パッシブスキルの影響を受ける
			/// </summary>
			public bool effectPassive { get { return m_effectPassive; } }
		}

		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;

		public BuildingsSkillParam skillParam {
			get { return m_skillParam; }
		}

		protected override string GetDescription() {
			return string.Format(descDef.description, (int)skillParam.time.TotalSeconds);
		}

		public override bool HasEffect(UserModel user, BuildingModel building) {
			// Unlike the range skills, this one starts from user.buildings with no version switch
			// and applies no area test.
			var buildings = user.buildings.Available();
			// A null or empty type list applies no type filter, and a null or empty id list
			// likewise applies no id filter. With no types and ids [A], only buildings whose def
			// is A remain; with both lists empty, every available building counts.
			if (skillParam.buildingTypes != null)
				if (skillParam.buildingTypes.Any())
					buildings = buildings.Where(x => skillParam.buildingTypes.Any(y => y == x.def.type));

			if (skillParam.buildingIds != null)
				if (skillParam.buildingIds.Any())
					buildings = buildings.Where(x => skillParam.buildingIds.Any(y => y == x.def));

			return buildings.Any() && base.HasEffect(user, building);
		}

		/// <summary>
		/// 起動
		/// </summary>
		public override void Invoke(UserModel user, BuildingModel building) {
			if (HasEffect(user, building)) {
				PriceCheck(user, building, () => {
					user.GetCoinAreaBuildingsSkill(building);
				},
				() => building.PrepareActiveSkill()
				);
			} else {
				var message = descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message, () => { });
				building.PrepareActiveSkill();
			}
		}

		public override bool isEffectCoinFromTargetBuildings {
			get { return true; }
		}
	}

	[StaticSerializable]
	[SubClass(SkillType.GET_COIN_RANGE_HOUSE_SQUARES)]
	public class GetCoinRangeBuildingSquaresSkill : BuildingActiveSkill {
		public class BuildingsSkillParam {
			[SerializableField("value", "加速倍率")]
			protected XorFloat m_value;

			/// <summary>
			/// 加速倍率
			/// </summary>
			public float value { get { return m_value; } }
		}

		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;

		public BuildingsSkillParam skillParam {
			get { return m_skillParam; }
		}

		protected override string GetDescription() {
			// Formats with the multiplier itself, not a duration.
			return string.Format(descDef.description, skillParam.value);
		}

		public override bool HasEffect(UserModel user, BuildingModel building) {
			var targetBuildings = VersionContext.IsCompatibleWith(App.VersionNumber.ChangeActiveSkillTargetUser) ? user.buildings.ToList() : user.buildings.userBuildings[user].ToList();
			var buildings = targetBuildings
				.Available() // 未完成でない（工事中でない）
				.Where(x => x.IsPeopleSupplier())
				.Where(x => building.GetEffectArea().IsCollided(x.GetArea()));
			return buildings.Any() && base.HasEffect(user, building);
		}

		/// <summary>
		/// 起動
		/// </summary>
		public override void Invoke(UserModel user, BuildingModel building) {
			if (HasEffect(user, building)) {
				PriceCheck(user, building, () => {
					user.GetCoinRangeSquare(building);
				},
				() => building.PrepareActiveSkill()
				);
			} else {
				var message = descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message, () => { });
				building.PrepareActiveSkill();
			}
		}

		public override bool isEffectCoinFromTargetBuildings {
			get { return true; }
		}
	}

	[StaticSerializable]
	[SubClass(SkillType.GET_RANDOM_ITEM)]
	public class GetRandomItemActiveSkill : BuildingActiveSkill {
		public class BuildingsSkillParam {
			[SerializableField("value", "ランダム個数表示用")]
			protected XorInt m_value;

			/// <summary>
			/// Read only for the description text and the capacity checks.
			/// </summary>
			public int value { get { return m_value; } }
		}

		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;

		public BuildingsSkillParam skillParam {
			get { return m_skillParam; }
		}

		/// <summary>
		/// Marks this skill as unavailable to non-player users.
		/// </summary>
		public override bool availableForNpc { get { return false; } }

		protected override string GetDescription() {
			return string.Format(descDef.description, skillParam.value);
		}

		public override SkillTargetType skillTargetType {
			get { return SkillTargetType.NONE; }
		}

		public override bool HasEffect(UserModel user, BuildingModel building)
		{
			if (Session.current.isMulti)
			{
				// In multiplayer the skill has no effect when the items would exceed capacity:
				// with capacity 20, 18 items held and value 3, 18 + 3 = 21 > 20, so this returns
				// false.
				if (user.items.capacity < (skillParam.value + user.items.GetCount()))
				{
					return false;
				}
				return base.HasEffect(user, building);
			}
			else
			{
				return base.HasEffect(user, building);
			}
		}

		/// <summary>
		/// 起動
		/// </summary>
		public override void Invoke(UserModel user, BuildingModel building) {
			// Invoke never calls HasEffect, so a full inventory leads to a confirmation prompt
			// rather than a refusal.
			if (Session.current.isMulti)
			{
				if (user.items.capacity < (skillParam.value + user.items.GetCount()))
				{
					// カウントが超えても発動
					GameUI.Instance.ShowConfirmPanel(descDef.staff.notInvokableMessages[0],
						() => {
							// Runs only if the player confirms the panel; declining calls
							// PrepareActiveSkill instead.
							PriceCheck(user, building, () => {
								user.GetRandomItemSkill(building);
							},
							() => building.PrepareActiveSkill()
							);
						},
						() => {
							building.PrepareActiveSkill();
						}
					);
				}
				else
				{
					// カウントが超えてないなら発動
					PriceCheck(user, building, () => {
						user.GetRandomItemSkill(building);
					},
					() => building.PrepareActiveSkill()
					);
				}
			} else {
				// Outside multiplayer, capacity is not checked at all.
				PriceCheck(user, building, () => {
					user.GetRandomItemSkill(building);
				},
				() => building.PrepareActiveSkill()
				);
			}
		}
	}

	[StaticSerializable]
	[SubClass(SkillType.GET_RANDOM_ITEM_WITH_COIN)]
	public class GetRandomItemUseCoinActiveSkill : BuildingActiveSkill {
		public class BuildingsSkillParam {
			[SerializableField("value", "ランダム個数表示用")]
			protected XorInt m_value;

			/// <summary>
			/// Same display count as in the item skill above; it feeds the description and the
			/// capacity comparison.
			/// </summary>
			public int value { get { return m_value; } }

			[SerializableField("needCoin", "必要なお金")]
			protected XorInt m_needCoin;

			/// <summary>
			/// 必要なお金
			/// </summary>
			public int needCoin { get { return m_needCoin; } }
		}

		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;

		public BuildingsSkillParam skillParam {
			get { return m_skillParam; }
		}

		protected override string GetDescription() {
			return string.Format(descDef.description, skillParam.value);
		}

		public override SkillTargetType skillTargetType {
			get { return SkillTargetType.NONE; }
		}

		/// <summary>
		/// 起動
		/// </summary>
		public override void Invoke(UserModel user, BuildingModel building) {
			// Only the first PriceModel component is set, from needCoin; the other two are zero.
			var skillCost = new PriceModel(skillParam.needCoin, 0, 0);
			var result = user.IsPayable(skillCost); // 3. price has enough.,国資金足りた
			// Payability is checked before any capacity prompt, so an unaffordable skill stops
			// here and PrepareActiveSkill runs without any confirmation.
			if (!result) {
				GameUI.Instance.ShowInsufficient(result);
				building.PrepareActiveSkill();
				return;
			}

			if (Session.current.isMulti)
			{
				if (user.items.capacity < (skillParam.value + user.items.GetCount()))
				{
					// カウントが超えても発動
					GameUI.Instance.ShowConfirmPanel(descDef.staff.notInvokableMessages[0],
						()=>{
							PriceCheck(user, building, () =>
							{
								// The same skillCost instance checked above is passed to the
								// effect in each of the three branches.
								user.GetRandomItemUseCoinSkill(building, skillCost);
							}, 
							() => building.PrepareActiveSkill()
							);
						},
						() => {
							building.PrepareActiveSkill();
						}
					);
				}
				else
				{
					// カウントが超えてないなら発動
					PriceCheck(user, building, () => {
						user.GetRandomItemUseCoinSkill(building, skillCost);
					},
					() => building.PrepareActiveSkill()
					);
				}
			}
			else
			{
				PriceCheck(user, building, () => {
					user.GetRandomItemUseCoinSkill(building, skillCost);
				},
				() => building.PrepareActiveSkill()
				);
			}
		}
	}
}
