/*
 * Multiplayer-only active skill whose configuration lists weighted PvP events. BuildingsSkillParam
 * holds an amount and an optional list of PvpEventParam entries. Each entry is deserialized into a
 * subclass chosen by its "type" string and reports its own eventType and rate. Invoke hands
 * TakePvPEventSkillActionExtensions.PvPEvent to PriceCheck without any effect check. IsInvocable
 * and IsActive depend only on Session.current.isMulti.
 */
using System;
using System.Collections.Generic;



using President.Models.Defs;

namespace President.Models.Skills
{
	///<summary>
	///<para>ランダムで何かを貰う</para>
	///</summary>
	[StaticSerializable][SubClass(SkillType.TAKE_RANDOM_PVP_EVENT)]
	public class TakeRandomPvpEventSkill : BuildingActiveSkill
	{
		#region 定数
		public class BuildingsSkillParam
		{
			[SerializableField("value", "コイン時の獲得量")]
			protected XorInt m_value;
			/// <summary>
			/// Marked Optional, unlike value, so the data may omit this list entirely.
			/// </summary>
			[SerializableField("rates", "各確率"), Optional]
			protected List<PvpEventParam> m_rates;
			
			public int value{
				get{return m_value;}
			}
			public List<PvpEventParam> rates{
				get{return m_rates;}
			}
		}
		
		/// <summary>
		/// The "type" string selects among the SubClass-tagged types below; the base class itself
		/// reports LOSING as its eventType.
		/// </summary>
		[SuperClass(typeof(PvPSkillEvent), "type", SuperClassAttribute.Type.STRING)]
		public class PvpEventParam : IHasRate
		{
			[SerializableField("rate", "確率")]
			protected XorFloat m_rate;
			
			public float rate{
				get{return m_rate;}
			}
			public virtual PvPSkillEvent eventType{
				get{return PvPSkillEvent.LOSING;}
			}
		}
		
		[SubClass(PvPSkillEvent.COIN)]
		public class CoinPvpEventParam : PvpEventParam
		{
			public override PvPSkillEvent eventType{
				get{return PvPSkillEvent.COIN;}
			}
		}
		
		[SubClass(PvPSkillEvent.BOMB)]
		public class BombPvpEventParam : PvpEventParam
		{
			public override PvPSkillEvent eventType{
				get{return PvPSkillEvent.BOMB;}
			}
		}
		
		[SubClass(PvPSkillEvent.CHANGE_OWNER)]
		public class ChangeOwnerPvpEventParam : PvpEventParam
		{
			public override PvPSkillEvent eventType{
				get{return PvPSkillEvent.CHANGE_OWNER;}
			}
		}
		#endregion
		
		#region インスタンス変数
    	///<summary>
		///<para>アクティブスキルパラメーター</para>
		///</summary>
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;
		#endregion

		#region プロパティ
		public BuildingsSkillParam skillParam{
			get{
				return m_skillParam;
			}
		}
		#endregion

		#region パブリックメソッド
		///<summary>
		///<para>使用効果</para>
		///</summary>
		protected override string GetDescription()
		{
			// No arguments are passed, so the template must contain no placeholders: {0} would
			// throw FormatException, and doubled braces collapse to single ones.
			return string.Format(descDef.description);
		}

		public override void Invoke(UserModel user, BuildingModel building)
		{
			PriceCheck(
				user,
				building,
				()=>{
					TakePvPEventSkillActionExtensions.PvPEvent(user, building);
				},
				()=>{
					building.PrepareActiveSkill();
				});
		}
		
		public override bool IsInvocable(UserModel invoker, BuildingModel building)
		{
			// Ignores both invoker and building; only whether the session is multiplayer matters.
			return Session.current.isMulti;
		}
		
		public override bool IsActive()
		{
			return Session.current.isMulti;
		}
		#endregion
	}
}
