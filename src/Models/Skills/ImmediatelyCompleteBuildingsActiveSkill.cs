/*
 * Handles an active skill that instantly ranks up a number of the user's finished buildings.
 * Deserialize reads the same keyed fields as other building skills: skillParam, skillId and
 * coolTime unconditionally, and the rest only if present. Invoke collects eligible buildings,
 * filters them through the configured matchers, and draws up to count distinct targets. With no
 * targets it shows an alert and calls PrepareActiveSkill. Otherwise the rank-up is wrapped in
 * PriceCheck.
 */
using President.Models.Defs;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine;
namespace President.Models.Skills
{
	[StaticSerializable]
	[SubClass(SkillType.IMMEDIATELY_COMPLETE_BUILDINGS)]
	public class ImmediatelyCompleteBuildingsActiveSkill : BuildingActiveSkill, IStaticSerializable
	{
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;

		public ImmediatelyCompleteBuildingsActiveSkill()
		{
		}

		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_coolTime = new DicKey("coolTime");
		private static DicKey __m_price = new DicKey("price");
		private static DicKey __m_coefficient = new DicKey("coefficient");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot data = null;
			data = dic.Push(__m_skillParam);
			m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), data);
			dic.Pop();
			data = dic.Push(__m_DescDef);
			

			m_DescDef = data != null && !data.isNull ? new Def<ActiveSkillDef>.Ref(new XorInt(Convert.ToInt32(data.intValue), ctx)) : null;
			dic.Pop();
			data = dic.Push(__m_coolTime);
			m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), data);
			dic.Pop();

			if (dic.TryPush(__m_price))
			{
				data = dic;
				m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), data);
				dic.Pop();
			}
			if (dic.TryPush(__m_coefficient))
			{
				data = dic;
				m_coefficient = new XorFloat(data.floatValue, ctx);
				dic.Pop();
			}
			if (dic.TryPush(__m_description))
			{
				data = dic;
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), data);
				dic.Pop();
			}
			if (dic.TryPush(__m_enabledSceneType))
			{
				data = dic;
				m_enabledSceneType = (SkillInvokeSceneType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(SkillInvokeSceneType), data);
				dic.Pop();
			}
		}

		public BuildingsSkillParam skillParam
		{
			get
			{
				return m_skillParam;
			}
		}

		public bool IsMatch(BuildingModel building)
		{
			// If the matcher list is null or empty, every building matches. Otherwise one passing
			// matcher is enough.
			return skillParam.buildingMatcheres.IsNullOrEmpty() || skillParam.buildingMatcheres.Any(x => x.Match(building));
		}

		public override void Invoke(UserModel user, BuildingModel building)
		{
			var candidates = new List<BuildingModel>();
			// In team multiplayer the pool comes from teamBuildings, and otherwise from
			// userBuildings, both keyed by user.
			if (Session.current.isTeamMulti) 
			{
				// A candidate must be completed, not promoting, have no promotion context, and
				// have a next level in its buildingParam.
				candidates = user.buildings.teamBuildings[user]
					.Where(x => x.completed)
					.Where(x => !x.isPromoting)
					.Where(x => x.promotionContext == null)
					.Where(x => x.buildingParam.GetNext() != null)
					.ToList();
			}
			else
			{
				candidates = user.buildings.userBuildings[user]
					.Where(x => x.completed)
					.Where(x => !x.isPromoting)
					.Where(x => x.promotionContext == null)
					.Where(x => x.buildingParam.GetNext() != null)
					.ToList();
			}

			var targetBuildings = new List<BuildingModel>();
			// Each chosen building is removed from candidates, so no building is picked twice. For
			// example, count 3 with two matching candidates gives two targets, because the third
			// draw finds no building and breaks.
			for (int i = 0; i < skillParam.count; ++i) 
			{
				var building1 = candidates.Where(x => IsMatch(x)).Choose();
				if (building1 == null)
				{
					break;
				}
				targetBuildings.Add(building1);
				candidates.Remove(building1);
			}

			// This branch is also reached when count is zero or less, because the loop never runs.
			if (targetBuildings.Count == 0) 
			{
				// The alert uses the first message in the staff's notInvokableMessages.
				var message = descDef.staff.notInvokableMessages[0];

				GameUI.Instance.ShowAlertDialog(message, ()=>{});
				building.PrepareActiveSkill();
			}
			else 
			{
				// The rank-up runs inside the first callback, and building.PrepareActiveSkill is
				// passed as the second callback.
				PriceCheck(user, building, () => {
					user.ImmedeitelyRankUpBuildings(building, targetBuildings);
				},
				building.PrepareActiveSkill);
			}
		}

		public class BuildingsSkillParam
		{
			[SerializableField("buildings", "建物条件")]
			[Optional]
			protected List<BuildingMatcher> m_buildingMatcheres;
			/// <summary>
			/// cameraTime and removeTime are only exposed as ints here and are not read by Invoke.
			/// </summary>
			[SerializableField("cameraTime", "カメラの移動タイム")]
			protected XorInt m_cameraTime;
			[SerializableField("removeTime", "完成遅延タイム")]
			protected XorInt m_removeTime;
			[SerializableField("count", "レベルアップする数")]
			protected XorInt m_count;

			public BuildingsSkillParam()
			{
			}

			public List<BuildingMatcher> buildingMatcheres
			{
				get
				{
					return m_buildingMatcheres;
				}
			}
			public int cameraTime
			{
				get
				{
					return m_cameraTime;
				}
			}
			public int removeTime
			{
				get
				{
					return m_removeTime;
				}
			}
			public int count
			{
				get
				{
					return m_count;
				}
			}

		}
	}
}
