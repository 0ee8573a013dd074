/*
 * Holds building active skills, each picked by its SkillType attribute, that pair an IsInvocable
 * or HasEffect check with an Invoke which hands the real user action to PriceCheck together with
 * building.PrepareActiveSkill. The checks read shared session state through Session.current
 * (buyouts, abilities) or the building's rescue buildings. The happening and support skills check
 * again inside Invoke, and when that check fails they show the first not-invokable message and
 * call building.PrepareActiveSkill instead of running PriceCheck.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using MiniJSON;
using Newtonsoft.Json;
using President.Models.Defs;


namespace President.Models.Skills
{
	/// <summary>
	/// 買取完了をブーストするスキル
	/// </summary>
	[SubClass(SkillType.BOOST_BUYOUT_COMPLETE)]
	[StaticSerializable]
	public class BoostBuildingBuyoutSelfSkill:DefalutBuildingActiveSkill
	{
		public override SkillTargetType skillTargetType {
			get {
				return SkillTargetType.BUILDING;
			}
		}

		public override void Invoke(UserModel user,BuildingModel building)
		{
			// The latest buyout is read before PriceCheck, so the action lambda captures this
			// model rather than looking it up again when it runs.
			var buildingBuyout = Session.current.buyouts.GetLatestBuyoutModel(building);

			PriceCheck(user,building,()=>user.BoostBuyoutComplete(building,buildingBuyout),building.PrepareActiveSkill);
		}

		public override bool IsInvocable (UserModel user, BuildingModel building)
		{
			//買取元の建物全部
			var source = user.buildings.buyoutSuppliers[user];

			//指定の買取中のやつ（存在していたらActiveスキル使える）
			var buyoutBuilding = source.Where(x => Session.current.buyouts.IsBuyouting(x));
			// The base check is reached only if some supplier that is currently being bought out
			// has a latest buyout whose target hash equals this building's hash; with no such
			// supplier the skill is not invocable.
			foreach(var buildingDetail in buyoutBuilding){
				if(building.hash == Session.current.buyouts.GetLatestBuyoutModel(buildingDetail).targetHash.hash){
					return base.IsInvocable(user, building);
				}
			}
			return false;
		}
	}

	/// <summary>
	/// もう誰もつかっていない
	/// </summary>
	[Obsolete]
	[StaticSerializable]
	[SubClass(SkillType.PROTECT_METEORITE)]
	public class DefenceMeteoriteSkill : DefalutBuildingActiveSkill
	{
		public override SkillTargetType skillTargetType{
			get{
				return SkillTargetType.NONE;
			}
		}
		public override void Invoke(UserModel user, BuildingModel building)
		{
			PriceCheck(user,building,()=>user.DefenceMeteorite(building),building.PrepareActiveSkill);
		}
			
		public override bool IsInvocable (UserModel user, BuildingModel building)
		{
			// Needs at least one MeteoriteAbilityModel among the session abilities; if there is
			// none, the base check is never called.
			return Session.current.abilities.OfType<MeteoriteAbilityModel>().Any() && base.IsInvocable(user, building);
		}
	}

	[StaticSerializable]
	[SubClass(SkillType.CREATE_EVENTPANEL)]
	public class CreateEventPanelSkill : BuildingActiveSkill{
		public override SkillTargetType skillTargetType {
			get {
				return SkillTargetType.NONE;
			}
		}

		public override void Invoke (UserModel user, BuildingModel building)
		{
			// Unlike the other skills, Invoke makes no PriceCheck call and passes CreateEventPanel
			// as the HttpManager callback.
			Singleton<HttpManager>.Instance.CreateEventPanel (CreateEventPanel);
		}

		void CreateEventPanel(EventPanel actions){
        }
			
	}

	[StaticSerializable]
	[SubClass(SkillType.TAKE_HAPPENING)]
	public class HappeningSkill : BuildingActiveSkill
	{
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		[TemporaryOptional]
		protected BuildingsSkillParam m_skillParam = new BuildingsSkillParam();
		public BuildingsSkillParam skillParam { get { return m_skillParam; } }

		public HappeningSkill(){
			
		}

		/// <summary>
		/// Lazily yields up to skillParam.value pairs. Each round shuffles the happenings and tries
		/// them in that order until ChooseHappening returns a building, and ignoringBuildings keeps
		/// that building out of later rounds. The first round that finds nothing ends the sequence,
		/// so with value 3 and a miss in round two only one pair comes out.
		/// </summary>
		IEnumerable<CTuple<HappeningParamDef, BuildingModel>> CreateContext(UserModel invoker)
		{
			// すでにHappeningで上書きされたBuildingを除外するためのビルディング集合
			var ignoringBuildings = new HashSet<BuildingModel>();
			for (int i = 0; i < skillParam.value; i++){
				var happenings = skillParam.happenings;
				// The getter builds a new list on every read, so the shuffle never reorders
				// m_happenings.
				happenings.Shuffle();
				BuildingModel building = null;
                HappeningParamDef param = null;

                foreach (var happening in happenings)
                {
                    param = happening;
                    // Random.Range with int arguments gives 0 to 199, since the upper bound is
                    // exclusive.
                    building = HappeningDef.ChooseHappening(Session.current,
					                                        happening.happeningDef, 
                                                            invoker,
					                                        UnityEngine.Random.Range(0, 200),
					                                        ignoringBuildings, true);
                    if (building != null) break;
                }
				if (building != null){
					ignoringBuildings.Add(building);
					yield return CTuple.Create (param,building);
				}else{
					yield break;
				}
			}
			yield break;
		}

		public override bool HasEffect(UserModel user, BuildingModel building)
		{
			// Any stops after the first pair. The choice is random, so Invoke builds its own
			// targets rather than reusing this result.
			return CreateContext(user).Any() && base.HasEffect(user, building);
		}

		public override void Invoke(UserModel user, BuildingModel building)
		{
			// ToList fixes the targets once, so the same list is checked here and used by the
			// action that the price check runs.
			var targets = CreateContext(user).Select(x => new TakeHappeningAction.Data(x.second,x.first)).ToList();
			if (targets.Count > 0 && base.HasEffect(user, building)){
				PriceCheck(user,building,()=>  user.TakeHappening(building,targets, Session.current),building.PrepareActiveSkill);
			}else{
				// Only the first not-invokable message is shown.
				string message4 = descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message4, () => {});
				building.PrepareActiveSkill();
			}
		}

		public class BuildingsSkillParam{
			[SerializableField("value", "数")]
			[TemporaryOptional]
			protected XorInt m_value = 3;
			public int value
			{
				get
				{
					return m_value;
				}
			}
			[TemporaryOptional]
			[SerializableField("happenings", "起こす対象のhappening")]
			protected List<Def<HappeningParamDef>.Ref> m_happenings = new List<Def<HappeningParamDef>.Ref>()
			{
				new Def<HappeningParamDef>.Ref(1),
			};
			public List<HappeningParamDef> happenings
			{
				get
				{
					// Resolves each stored reference to its definition and returns a new list.
					return m_happenings.Values().ToList();
				}
			}
		}
	}


	/// <summary>
	/// CallでHP天引き
	/// </summary>
	[StaticSerializable]
	[SubClass(SkillType.REDUCE_HAPPENING_HP)]
	public class ReduceHappeningHpSkill : HappeningBuildingActiveSkill
	{
		public override void Invoke (UserModel user, BuildingModel building)
		{
			PriceCheck(user,building,()=>user.ReduceHappeningHPSkill(building),building.PrepareActiveSkill);
		}

		public override bool IsInvocable (UserModel invoker, BuildingModel building)
		{
			// Invocable only when at least one rescue building currently has a happening; the base
			// check runs only after that.
			return building.GetRescueBuildings ().Where (x => x.hasHappening).Any () && base.IsInvocable (invoker, building);
		}
	}

	/// <summary>
	/// CallでHP上昇
	/// </summary>
	[StaticSerializable]
	[SubClass(SkillType.SUPPORT_HAPPENING)]
	public class SupportHappeningHpSkill : HappeningBuildingActiveSkill
	{
		public override bool HasEffect (UserModel user, BuildingModel building)
		{
			// Delegating to IsInvocable means Invoke checks the rescue condition and base
			// HasEffect again before PriceCheck.
			return IsInvocable(user,building)&& base.HasEffect(user, building);
		}

		public override void Invoke (UserModel user, BuildingModel building)
		{
			if(HasEffect(user,building)){
				PriceCheck(user, building, () => user.Rescue(building),building.PrepareActiveSkill);
			}else{
				string message4 = descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message4, () => {});
				building.PrepareActiveSkill();
			}
		}

		public override bool IsInvocable (UserModel invoker, BuildingModel building)
		{
			return building.GetRescueBuildings ().Where (x => x.hasHappening).Any () && base.IsInvocable (invoker, building);
		}
	}

}
