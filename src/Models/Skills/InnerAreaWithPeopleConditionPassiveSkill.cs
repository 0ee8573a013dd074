/*
 * Passive skill that moves play to the area whose id is the base parameter's value when invoked
 * for a building. If no session area has that id yet, the user must own the condition area and,
 * when both the population limit and the condition area are nonzero, that area must have at least
 * that many people. If the condition fails, an alert is shown and nothing changes; otherwise the
 * new area is released for the building. The switch itself runs in a coroutine that waits until
 * the action sender is idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


using President.App;
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Models.Skills
{
	/// <summary>
	/// エリア移動パッシブスキル
	/// </summary>
	[SubClass(PassiveSkillType.INNER_AREA_WITH_PEOPLE_CONDITION)]
	[StaticSerializable]
	public class InnerAreaWithPeopleConditionPassiveSkill : CasinoPassiveSkill, IStaticSerializable
	{
		/// <summary>
		/// パッシブスキルパラメーター
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected InnerAreaWithPeopleConditionSkillParam m_skillParam;

		/// <summary>
		/// エリア移動パッシブスキルパラメータ
		/// </summary>
		public class InnerAreaWithPeopleConditionSkillParam : BuildingPassiveSkill.SkillParam
		{
			/// <summary>
			/// 名称
			/// </summary>
			[SerializableField("name", "渡す引数")]
			[Optional]
			protected string m_name;
			/// <summary>
			/// 条件エリア
			/// </summary>
			[SerializableField("targetArea", "条件を判断するエリア")]
			protected XorInt m_targetArea;
			/// <summary>
			/// 人口条件
			/// </summary>
			[SerializableField("population", "人口条件")]
			[Optional]
			protected XorLong m_population;

			/// <summary>
			/// 名称
			/// </summary>
			 public string name
			{
			   get { return m_name; }
			}

			/// <summary>
			/// 条件を判断するエリア
			/// </summary>
			 public int targetArea
			{
			   get { return m_targetArea; }
			}

			/// <summary>
			/// 人口条件
			/// </summary>
			 public long population
			{
			   get { return m_population; }
			}
		}


		#region IStaticSerializable
		/// <summary>
		/// Keys used by Deserialize; each string must match the serialized field name.
		/// </summary>
		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey __m_description = new DicKey("description");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot node = null;

			// skillParam, skillId and condition are read with Push as required keys, while level,
			// effectedBuildingType and description use TryPush, so an absent key leaves that field
			// unchanged.
			node = dic.Push(__m_skillParam);
			m_skillParam = (InnerAreaWithPeopleConditionSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(InnerAreaWithPeopleConditionSkillParam), node);
			dic.Pop();
			if (dic.TryPush(__m_level))
			{
				node = dic;
				 m_level = new XorInt(node.intValue, ctx);
				dic.Pop();
			}
			node = dic.Push(__m_DescDef);
			// A missing or null skillId gives a null reference instead of a def reference.
			m_DescDef = ((node != null) && !node.isNull) ? new Def<PassiveSkillDef>.Ref(new XorInt(Convert.ToInt32(node.intValue), ctx)) : null;
			dic.Pop();
			node = dic.Push(__m_condition);
			m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), node);
			dic.Pop();
			if (dic.TryPush(__m_effectedBuildingType))
			{
				node = dic;
				m_effectedBuildingType = (EffectedBuildingType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(EffectedBuildingType), node);
				dic.Pop();
			}
			if (dic.TryPush(__m_description))
			{
				node = dic;
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), node);
				dic.Pop();
			}
		}
		#endregion


		/// <summary>
		/// パッシブスキルパラメーター.
		/// </summary>
		public override BuildingPassiveSkill.SkillParam skillParam { get { return m_skillParam; } }

		/// <summary>
		/// エリア移動パッシブスキルパラメーター.
		/// </summary>
		public InnerAreaWithPeopleConditionSkillParam innerParam { get { return m_skillParam; } }

		/// [override] パッシブスキルを振る.
		public override void Invoke(BuildingModel model)
		{
			Areas areas = Session.current.areas;

			// The base value is the destination area id, so a value of 3 targets area def id 3.
			int areaId = (int)skillParam.value;
			int target = innerParam.targetArea;
			long population = innerParam.population;

			// Release checks run only when no session area has the destination id; an area that is
			// already present goes straight to the switch.
			if(areas.All(aa => aa.def.id != areaId)) {

				var query = areas.Where(x => x.userId == Session.current.user.id && x.def.id == target);

				// Only the first owned area with the condition id is compared. For example, a
				// limit of 500 and an owned area with 400 people shows the alert, while a limit or
				// condition area of 0 skips the people check.
				if(!query.Any() || (population != 0 && target != 0 && population > query.First().people)) {

					var message = "条件を満たしていません";

					GameUI.Instance.ShowAlertDialog(message,
						()=>{}
					);
					return;
				}

				AreaDef clone = Def<AreaDef>.Get(areaId);
				Session.current.user.AreaRelease(clone, model);
			}

			// Runs on Main's coroutine runner so the switch can wait for pending actions.
			SingletonBehaviour<Main>.Instance.StartCoroutine(ChangeArea(model));
		}

		private IEnumerator ChangeArea(BuildingModel model)
		{
			// アクションシーケンス終了まで待機
			while(InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.isWorking == true) { yield return 0; }

			SingletonBehaviour<Main>.Instance.ChangeAreaStart((int)skillParam.value, model);
		}

		public override string GetParticipateText()
		{
			// An empty or missing name falls back to fixed default text.
			return !string.IsNullOrEmpty(innerParam.name) ? innerParam.name : "次のエリアへ";
		}
	}
}
