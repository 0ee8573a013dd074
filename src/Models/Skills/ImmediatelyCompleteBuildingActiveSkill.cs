/*
 * Ranks up one eligible building of the user at once. Invoke first gathers candidates: the
 * team-shared building list in team multiplayer or the user's own list otherwise, keeping only
 * completed buildings that are not promoting, have no promotion context and have a next level.
 * IsMatch then narrows these with the optional matcher list, and Choose picks one target. With a
 * target, PriceCheck runs ImmedeitelyRankUpBuilding; without one, an alert is shown and
 * PrepareActiveSkill is called directly.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models.Skills
{
	[StaticSerializable, SubClass(SkillType.IMMEDIATELY_COMPLETE_BUILDING)]
	public class ImmediatelyCompleteBuildingActiveSkill : Defs.BuildingActiveSkill
	{
		/// <summary>
		/// 時短スキルのパラメーター
		/// </summary>
		public class BuildingsSkillParam
		{
			/// <summary>
			/// 対象選択候補となる建築物。
			/// 空の場合、すべてが含まれる。
			/// </summary>
			[OptionalAttribute, SerializableField("buildings", "建物条件")]
			protected List<BuildingMatcher> m_buildingMatcheres;

			public List<BuildingMatcher> buildingMatcheres { get { return m_buildingMatcheres; } }
		}

		#region SerializeField

		/// <summary>
		/// 時短スキルのパラメーター
		/// </summary>
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;
		#endregion

		#region Properties

		public BuildingsSkillParam skillParam { get { return m_skillParam; } }

		#endregion

		#region Public Methods

		public bool IsMatch(BuildingModel building)
		{
			// A null or empty matcher list accepts every building. Otherwise one matching matcher
			// is enough: with two matchers where only the second matches, the result is true.
			return m_skillParam.buildingMatcheres.IsNullOrEmpty() ||
				m_skillParam.buildingMatcheres.Any(x => x.Match(building));
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// アクティブスキルを発動する
		/// </summary>
		/// <param name="user">ユーザーモデル</param>
		/// <param name="building">建築物のモデル</param>
		public override void Invoke(UserModel user, BuildingModel building)
		{
			List<BuildingModel> list = new List<BuildingModel>();

			// The candidate source follows the session mode, so team play can target buildings
			// from the team-keyed list.
			if (Session.current.isTeamMulti)
			{
				list = user.buildings.teamBuildings[user]
					.Where(x => x.completed).Where(x => x.isPromoting == false)
					.Where(x => x.promotionContext == null).Where(x => x.buildingParam.GetNext() != null).ToList();
			}
			else
			{
				list = user.buildings.userBuildings[user]
					.Where(x => x.completed).Where(x => x.isPromoting == false)
					.Where(x => x.promotionContext == null).Where(x => x.buildingParam.GetNext() != null).ToList();
			}

			// A null result means no candidate passed both the state filters and the matchers.
			var target = list.Where(x => IsMatch(x)).Choose(null);

			if (target != null)
			{
				// 価格を支払えるかチェック
				PriceCheck(user, building, () => user.ImmedeitelyRankUpBuilding(building, target),
					building.PrepareActiveSkill);
			}
			else
			{
				// Reads index 0, so the staff definition must supply at least one not-invokable
				// message.
				var message = descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message, () => { });
				// Called here as well because on this path PriceCheck is never reached, and it is
				// PriceCheck that would otherwise receive PrepareActiveSkill.
				building.PrepareActiveSkill();
			}
		}

		#endregion
	}
}
