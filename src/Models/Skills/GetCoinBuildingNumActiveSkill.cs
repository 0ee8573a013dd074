/*
 * Defines a skill whose coin effect depends on which session buildings match a configurable
 * filter. BuildingsSkillParam holds that filter (an owner rule plus optional building matchers)
 * and a coin multiplier. Invoke first checks that at least one session building passes IsMatch. If
 * none does, it shows the definition's first not-invokable message and calls PrepareActiveSkill;
 * otherwise it goes through PriceCheck to UserModel.GetCoinBuildingNum. Unlike the other coin
 * skills, it derives directly from BuildingActiveSkill and declares its own m_skillParam of this
 * richer type.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

using President.Models.Defs;
using Dic = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models.Skills {
	[StaticSerializable]
	[SubClass (SkillType.GET_COIN_BUILDING_NUM)]

	public class GetCoinBuildingNumActiveSkill: BuildingActiveSkill, IStaticSerializable{
		/// <summary>
		/// Owner rule for IsMatch: NONE matches nothing, SELF matches only the invoker's buildings,
		/// OTHER only other owners' buildings, and ALL any owner.
		/// </summary>
		public enum TargetType {
			NONE,
			SELF,
			OTHER,
			ALL
		}
		public class BuildingsSkillParam{
			public List<BuildingMatcher> buildingMatcheres{
				get{
					return m_buildingMatcheres;
				}
			}
			/// <summary>
			/// Optional: when the buildings key is absent or empty, IsMatch lets every building
			/// through this part of the filter.
			/// </summary>
			[Optional][SerializableField ("buildings","建物条件")] protected List<BuildingMatcher> m_buildingMatcheres;
			[SerializableField ("value", "Coin倍率")] protected XorFloat m_value;
			[SerializableField ("targetType", "建物所有者条件")] protected TargetType m_target;
			public float value{
				get{
					return m_value;
				}
			}
			public TargetType target{
				get{
					return m_target;
				}
			}
			/// <summary>
			/// Checks run in order: owner rule NONE first, then roads and objects (which never
			/// match), then ownership, then the matchers. Example: with OTHER and no matchers, a
			/// building owned by user fails, while the same building owned by someone else matches.
			/// </summary>
			public bool IsMatch (BuildingModel building, UserModel user){
				if(target == TargetType.NONE)return false;
				if(building.def.isKindOfRoad||building.def.isObject)return false;
				if(target == TargetType.OTHER && building.user.Equals(user) || target == TargetType.SELF && !building.user.Equals(user))return false;
				return buildingMatcheres.IsNullOrEmpty () || buildingMatcheres.Any(x => x.Match (building));
			}
		}
		[SerializableField ("skillParam","アクティブスキルパラメーター")] protected BuildingsSkillParam m_skillParam;
		public BuildingsSkillParam skillParam{
			get{
				return m_skillParam;
			}
		}
		static DicKey __m_skillParam = new DicKey ("skillParam");
		static DicKey __m_DescDef = new DicKey ("skillId");
		static DicKey __m_coolTime = new DicKey ("coolTime");
		static DicKey __m_price = new DicKey ("price");
		static DicKey __m_coefficient = new DicKey ("coefficient");
		static DicKey __m_description = new DicKey ("description");
		static DicKey __m_enabledSceneType = new DicKey ("enabledSceneType");
		void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic){
			IDeserializationRoot node = dic.Push (__m_skillParam);
			m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl (ctx, typeof(BuildingsSkillParam), node);
			dic.Pop ();
			node = dic.Push (__m_DescDef);
			m_DescDef = node != null && !node.isNull ? new Def<ActiveSkillDef>.Ref (new XorInt (Convert.ToInt32 (node.intValue), ctx)) : null;
			dic.Pop ();
			node = dic.Push (__m_coolTime);
			m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable (ctx, typeof(ScalableTimeSpan), node);
			dic.Pop ();
			if(dic.TryPush (__m_price)){
				m_price = (PriceModel)ObjSerializer.DeserializeImpl (ctx, typeof(PriceModel), dic);
				dic.Pop ();
			}
			if(dic.TryPush (__m_coefficient)){
				m_coefficient = new XorFloat (dic.floatValue, ctx);
				dic.Pop ();
			}
			if(dic.TryPush (__m_description)){
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable (ctx, typeof(TranslateModel), dic);
				dic.Pop ();
			}
			if(dic.TryPush (__m_enabledSceneType)){
				m_enabledSceneType = (SkillInvokeSceneType)ObjSerializer.DeserializeEnum (ctx, typeof(SkillInvokeSceneType), dic);
				dic.Pop ();
			}
		}
		override protected string GetDescription ()
		{
			return string.Format(descDef.description, skillParam.value);
		}
		public override SkillTargetType skillTargetType{
			get{
				return SkillTargetType.NONE;
			}
		}
		public override void Invoke(UserModel user, BuildingModel building){
			// When nothing matches, PriceCheck is never reached. notInvokableMessages must hold at
			// least one entry, or the index throws.
			if(!Session.current.buildings.Any(x=>skillParam.IsMatch(x, user))){
				GameUI.Instance.ShowAlertDialog(descDef.staff.notInvokableMessages[0], delegate{});
				building.PrepareActiveSkill();
			}
			else PriceCheck(user, building, delegate{
				user.GetCoinBuildingNum(building);
			}, building.PrepareActiveSkill);
		}
		public override bool isEffectCoinFromTargetBuildings{
			get{
				return true;
			}
		}
		public override bool IsInvocable (UserModel invoker, BuildingModel building)
		{
			return base.IsInvocable (invoker, building);
		}
	}
}
