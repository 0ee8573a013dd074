/*
 * Defines an active skill that spends coins to start level-ups on randomly picked buildings that
 * lie inside the invoking building's effect area. GetCanLevelUpBuilding builds the candidate
 * query. HasEffect only tests that query for emptiness, while Invoke turns it into a list and
 * samples from it. Invoke repeats the coin and candidate checks from HasEffect, so both conditions
 * are checked again at the moment of use. The chosen targets and the coin price are then handed to
 * the level-up action through PriceCheck, and each early exit calls building.PrepareActiveSkill.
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
	/// 範囲内の施設をランダムでレベルUPさせるスキル
	/// </summary>
	[SubClass(SkillType.START_LEVEL_UP_AREA_BUILDINGS_RANDOM)]
	[StaticSerializable]
	public class StartLevelUpAreaBuildingsRandom : BuildingActiveSkill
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
			// Returns the definition's description text as is, with no values inserted.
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
		private static IEnumerable<BuildingModel> GetCanLevelUpBuilding(UserModel user, BuildingModel model)
		{
			// Team multiplayer sessions take candidates from the team building list and other
			// sessions from the user's own list, both indexed by the user.
			if (Session.current.isTeamMulti)
			{
				// A candidate must overlap the invoking building's effect area, be completed, not
				// be promoting, hold no promotion context and have a next level. The query is
				// lazy, so it is evaluated afresh at each Any or ToList call.
				return user.buildings.teamBuildings[user]
					.Where(x => model.GetEffectArea().IsCollided(x.GetArea()))
					.Where(x => x.completed)
					.Where(x => !x.isPromoting)
					.Where(x => x.promotionContext == null)
					.Where(x => x.buildingParam.GetNext() != null);
			}
			else
			{
				return user.buildings.userBuildings[user]
					.Where(x => model.GetEffectArea().IsCollided(x.GetArea()))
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

			// Returns false when no building in the area qualifies, before the base class is
			// consulted.
			if (!GetCanLevelUpBuilding(user, building).Any())
			{
				return false;
			}

			// The base class decides only after both the coin and candidate checks pass.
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
			// An unpayable cost shows the shortfall and calls PrepareActiveSkill, then leaves
			// without any level-up.
			if (!payable)
			{
				GameUI.Instance.ShowInsufficient(payable);
				building.PrepareActiveSkill();
				return;
			}

			// Materialized into a list so that picked buildings can be removed from it during
			// sampling.
			var buildings = GetCanLevelUpBuilding(user, building).ToList();

			if (buildings.Count == 0)
			{
				// Only the first of the staff's not-invokable messages is shown, and the dialog's
				// close callback does nothing.
				var message = this.descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message, () => { } );
				building.PrepareActiveSkill();
				return;
			}

			// ランダムで施設を選択する
			var targetBuildings = new List<BuildingModel>();
			// Sampling is without replacement, because each pick is removed so no building is
			// chosen twice. With 5 candidates and count 3, three distinct buildings are chosen.
			// With 2 candidates and count 3, the loop breaks after the second pick. A count of
			// zero or less leaves targetBuildings empty.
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

			// The level-up call, given the targets and needCoin, is wrapped in a callback passed
			// to PriceCheck, and PrepareActiveSkill is passed as PriceCheck's other callback.
			PriceCheck(user, building, () => {
					// 施設のレベルアップを開始する
					StartLevelUpAreaBuildingsRandomActionExtensions.GetStartLevelUpAreaBuildingsRandomActiveSkill(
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
