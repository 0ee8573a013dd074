/*
 * Defines a building skill that, once PriceCheck runs its first delegate, calls
 * HttpManager.Instance.GetSingleCoin with this class's GetSingleCoin as the callback taking a
 * SingleCoinRequestModel. Deserialize fills the same inherited fields as the other coin skills
 * from the skill's configuration node.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using President.Models.Defs;
using Dic = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models.Skills
{
	[SubClass (SkillType.MOVE_COIN_FROM_SINGLE)]
	[StaticSerializable]
	public class MoveSingleCoinSkill: DefalutBuildingActiveSkill, IStaticSerializable
	{
		BuildingModel m_building;
		static DicKey __m_skillParam = new DicKey ("skillParam");
		static DicKey __m_DescDef = new DicKey ("skillId");
		static DicKey __m_coolTime = new DicKey ("coolTime");
		static DicKey __m_price = new DicKey ("price");
		static DicKey __m_coefficient = new DicKey ("coefficient");
		static DicKey __m_description = new DicKey ("description");
		static DicKey __m_enabledSceneType = new DicKey ("enabledSceneType");
		/// <summary>
		/// Push and Pop must stay paired. Each required key is entered and left in turn, and each
		/// optional key is left only when TryPush has entered it.
		/// </summary>
		void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic){
			IDeserializationRoot node = dic.Push (__m_skillParam);
			m_skillParam = (BuildingActiveSkill.SkillParam)ObjSerializer.DeserializeImpl (ctx, typeof(BuildingActiveSkill.SkillParam), node);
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
		/// <summary>
		/// The HTTP call is made only from inside the PriceCheck delegate;
		/// building.PrepareActiveSkill goes in as the other callback.
		/// </summary>
		public override void Invoke (UserModel user, BuildingModel building)
		{
			PriceCheck (user, building, delegate {
				HttpManager.Instance.GetSingleCoin (GetSingleCoin);
			}, building.PrepareActiveSkill);
		}
		void GetSingleCoin (SingleCoinRequestModel actions)
		{
		}
	}

}
