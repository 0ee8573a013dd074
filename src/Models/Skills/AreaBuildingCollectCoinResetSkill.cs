/*
 * Defines an area-targeted building skill that asks the invoking user to reset coins of the
 * buildings inside a chosen rectangle. Deserialize fills the inherited fields from a configuration
 * node. IsSetArea decides whether a rectangle is acceptable, and InvokeArea then applies the
 * effect through UserModel.AreaBuildingResetCoin.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

using President.Models.Defs;
using Dic = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models.Skills {
	[SubClass (SkillType.RESET_COLLECT_COIN_COMMERCIAL)]
	[StaticSerializable]
	[Obsolete]
	public class AreaBuildingCollectCoinResetSkill: DefalutBuildingActiveSkill, IStaticSerializable {

		static DicKey __m_skillParam = new DicKey ("skillParam");
		static DicKey __m_DescDef = new DicKey ("skillId");
		static DicKey __m_coolTime = new DicKey ("coolTime");
		static DicKey __m_price = new DicKey ("price");
		static DicKey __m_coefficient = new DicKey ("coefficient");
		static DicKey __m_description = new DicKey ("description");
		static DicKey __m_enabledSceneType = new DicKey ("enabledSceneType");
		/// <summary>
		/// Each key is entered with Push or TryPush and left with Pop, so the cursor is back on the
		/// skill's own node before the next key is read. skillParam, skillId and coolTime are read
		/// unconditionally; the other four keys are read only when present.
		/// </summary>
		void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic){
			IDeserializationRoot node = dic.Push (__m_skillParam);
			m_skillParam = (BuildingActiveSkill.SkillParam)ObjSerializer.DeserializeImpl (ctx, typeof(BuildingActiveSkill.SkillParam), node);
			dic.Pop ();
			node = dic.Push (__m_DescDef);
			// A missing or null skillId leaves m_DescDef null instead of a reference.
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

		public override SkillTargetType skillTargetType{
			get{
				return SkillTargetType.NONE;
			}
		}
		public override void Invoke (UserModel user, BuildingModel building){}
		public override void InvokeArea (UserModel self, BuildingModel building, RectArea area)
		{
			self.AreaBuildingResetCoin (building, area);
		}
		/// <summary>
		/// A rectangle is accepted only if three things hold. The base check must pass. At least
		/// one completed building, not owned by the session user, must lie wholly inside it and be
		/// a coin supplier. The rectangle must also overlap no inviolable area, so an area covering
		/// only the user's own buildings is rejected.
		/// </summary>
		public override bool IsSetArea (RectArea area)
		{
			var user = Session.current.user;
			return
				base.IsSetArea (area)
			&& user.buildings.Completed ()
				.Where (x => !x.user.IsSameUser(user))
				.Any (x => area.IsSuperSetOf (x.GetArea ()) && x.IsCoinSupplier ())
			&& !Session.current.inviolableAreas.Any (x => x.rect.IsCollided (area));
		}
	}

}
