/*
 * Defines an active skill that spends coins to start level-ups on randomly picked buildings from
 * the user's or team's whole building list, with no area restriction. A single candidate query
 * serves both HasEffect and Invoke. HasEffect only asks whether any candidate exists. Invoke
 * rechecks coins and candidates, samples distinct targets and passes them to the level-up action
 * through PriceCheck. Each early exit from Invoke calls building.PrepareActiveSkill.
 */
namespace President.Models.Skills
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;

	using Models;
	using Models.Defs;

	/// <summary>
	/// ランダムでレベルUPさせるスキル
	/// </summary>
	[SubClass(SkillType.START_LEVEL_UP_BUILDINGS_RANDOM)]
	[StaticSerializable]
	public class StartLevelUpBuildingsRandom : BuildingActiveSkill
	{
		/// <summary>
		/// アクティブスキルのパラメーター
		/// </summary>
		[StaticSerializable]
		public class BuildingsSkillParam
		{
			/// <summary>
			/// カメラ移動の実行時間 (単位は秒)
			/// </summary>
			[SerializableField("cameraTime", "カメラの移動タイム")]
			protected XorInt m_cameraTime;

			/// <summary>
			/// 完成時間短縮の実行時間 (単位は秒)
			/// </summary>
			[SerializableField("removeTime", "完成遅延タイム")]
			protected XorInt m_removeTime;

			/// <summary>
			/// レベルアップする数
			/// </summary>
			[SerializableField("count", "レベルアップする数")]
			protected XorInt m_count;

			/// <summary>
			/// スキル発動に必要なコイン
			/// </summary>
			[SerializableField("needCoin", "必要なお金")]
			protected XorInt m_needCoin;

			/// <summary>
			/// カメラ移動の実行時間 (単位は秒)
			/// </summary>
			public int cameraTime { get { return this.m_cameraTime; } }

			/// <summary>
			/// 完成時間短縮の実行時間 (単位は秒)
			/// </summary>
			public int removeTime { get { return this.m_removeTime; } }

			/// <summary>
			/// レベルアップする数
			/// </summary>
			public int count { get { return this.m_count; } }

			/// <summary>
			/// スキル発動に必要なコイン
			/// </summary>
			public int needCoin { get { return this.m_needCoin; } }
		}

		/// <summary>
		/// アクティブスキルのパラメーター
		/// </summary>
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;

		/// <summary>
		/// アクティブスキルのパラメーター
		/// </summary>
		public BuildingsSkillParam skillParam { get { return this.m_skillParam; } }

		/// <summary>
		/// スキルの説明
		/// </summary>
		protected override string GetDescription()
		{
			// The description comes straight from the definition, with no format arguments
			// supplied.
			return string.Format(this.descDef.description);
		}

		/// <summary>
		/// スキルの効果範囲
		/// </summary>
		public override SkillTargetType skillTargetType { get { return SkillTargetType.NONE; } }

		/// <summary>
		/// レベルアップ可能な施設を取得する
		/// </summary>
		/// <returns>The can level up building.</returns>
		/// <param name="user">User.</param>
		private static IEnumerable<BuildingModel> GetCanLevelUpBuilding(UserModel user)
		{
			// The session mode picks the source list: the team's buildings in team multiplayer,
			// otherwise the user's own, each looked up by the user.
			if (Session.current.isTeamMulti)
			{
				// Keeps completed buildings that are not promoting, have no promotion context and
				// have a next level. Unlike the area variant, no position filter applies.
				return user.buildings.teamBuildings[user]
					.Where(x => x.completed)
					.Where(x => !x.isPromoting)
					.Where(x => x.promotionContext == null)
					.Where(x => x.buildingParam.GetNext() != null);
			}
			else
			{
				return user.buildings.userBuildings[user]
					.Where(x => x.completed)
					.Where(x => !x.isPromoting)
					.Where(x => x.promotionContext == null)
					.Where(x => x.buildingParam.GetNext() != null);
			}
		}

		/// <summary>
		/// 実行できるかどうか
		/// </summary>
		/// <param name="user">実行するユーザー</param>
		/// <param name="building">実行する施設</param>
		/// <returns>実行する施設</returns>
		public override bool HasEffect(UserModel user, BuildingModel building)
		{
			// お金が足りるか
			var needCoin = new PriceModel(this.skillParam.needCoin, 0, 0);
			var needCoinResult = user.IsPayable(needCoin);
			if (!needCoinResult)
			{
				return false;
			}

			// Any stops at the first qualifying building, so an empty result makes the skill
			// unusable regardless of the base class.
			if (!GetCanLevelUpBuilding(user).Any())
			{
				return false;
			}

			// Reached only when coins suffice and at least one candidate exists.
			return base.HasEffect(user, building);
		}

		/// <summary>
		/// このアクティブスキルを実行する
		/// </summary>
		/// <param name="user">実行するユーザー</param>
		/// <param name="building">実行する施設</param>
		public override void Invoke(UserModel user, BuildingModel building)
		{
			var needCoin = new PriceModel(this.skillParam.needCoin, 0, 0);
			var payable = user.IsPayable(needCoin);
			// A failed payment check shows the shortfall UI and calls PrepareActiveSkill before
			// returning.
			if (!payable)
			{
				GameUI.Instance.ShowInsufficient(payable);
				building.PrepareActiveSkill();
				return;
			}

			// The lazy query is evaluated here into a list, and this list is mutated by the
			// sampling loop below.
			var buildings = GetCanLevelUpBuilding(user).ToList();

			if (buildings.Count == 0)
			{
				// Uses the first configured not-invokable message, with an empty callback for the
				// alert.
				var message = this.descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message, () => { } );
				building.PrepareActiveSkill();
				return;
			}

			// ランダムで施設を選択する
			var targetBuildings = new List<BuildingModel>();
			// Each pick is removed from the list, so the targets are distinct. The loop ends after
			// count picks or when candidates run out. For example, with count 4 and 3 candidates,
			// all three are taken.
			for (int i = 0; i < this.skillParam.count; i++)
			{
				var buildingModel = UnityUtils.Choose(buildings);
				targetBuildings.Add(buildingModel);
				buildings.Remove(buildingModel);

				if (buildings.Count == 0)
				{
					break;
				}
			}

			// PriceCheck receives the callback that starts the level-up with the targets and
			// needCoin, plus PrepareActiveSkill as its other callback.
			PriceCheck(user, building, () => {
					// 施設のレベルアップを開始する
					StartLevelUpBuildingsRandomActionExtensions.GetStartLevelUpBuildingsRandomActiveSkill(
						user,
						building,
						targetBuildings,
						needCoin
					);
				},
				building.PrepareActiveSkill
			);
		}
	}
}
