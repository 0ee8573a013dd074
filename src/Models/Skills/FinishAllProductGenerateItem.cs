/*
 * Collects, in a single use of a building active skill, every building with pending generation or
 * production work and, when the skill parameter allows it, fishing work, then passes these to the
 * user model. Three private collectors each build one list. In team multiplayer sessions they read
 * team buildings; otherwise they read the user's own lists. Each skips buildings that are
 * unavailable, being promoted, ready to complete promotion, or whose type disables this skill.
 * HasEffect stops at the first non-empty category. Invoke gathers all three lists and either
 * reports that nothing can be done or hands them to the user model once PriceCheck succeeds.
 */
using President.Models.Defs;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models.Skills
{
    [StaticSerializable]
    [SubClass(SkillType.FINISH_ALL_PRODUCT_GENERATE_ITEM)]
    public class FinishAllProductGenerateItem : BuildingActiveSkill
    {
        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;
        /// <summary>
        /// Serialized settings for this skill. isFishing is optional and defaults to false, in
        /// which case HasEffect never counts fishing buildings and Invoke passes an empty fishing
        /// list.
        /// </summary>
        public class BuildingsSkillParam
        {
			[Optional]
            [SerializableField("isFishing", "釣り可能か？")]
            protected bool m_isFishing = false;

            public bool isFishing{get{return m_isFishing;}}
        }
		public BuildingsSkillParam skillParam{get{return m_skillParam;}}
        protected override string GetDescription()
        {
            return string.Format(descDef.description);
        }

        public override SkillTargetType skillTargetType
        {
            get
            {
                return SkillTargetType.NONE;
            }
        }

        /// <summary>
        /// Runs only when the base check passes, then tests the categories in order (generating,
        /// producing, fishing) and returns true at the first match, so later queries are skipped.
        /// </summary>
        public override bool HasEffect(UserModel user, BuildingModel building)
		{
			if(base.HasEffect (user, building))
			{
				Debug.Log("HasEffect");

				var generatingBuildings = GetGeneratingBuildings (user, building);

				Debug.Log(generatingBuildings.Count);
				if (generatingBuildings.Count > 0) 
				{
					return true;
				}		

				var producingBuildings = GetProducingBuildings (user, building);
				// In the solo branch the collector does not filter on HasProductItem, so this Any
				// call is where that condition is applied for solo play.
				bool hasProductItem = producingBuildings
					.Any (x => x.HasProductItem ());

				Debug.Log(hasProductItem);
				if(hasProductItem)
				{
					return true;
				}

				Debug.Log(skillParam.isFishing);
				if (skillParam.isFishing) 
				{
					var fishingBuildings = GetFishingBuildings (user, building);
					Debug.Log (fishingBuildings.Count);

					if(fishingBuildings.Count > 0)
					{
						return true;
					}
				}			
			}
			return false;
		}
			

		/// <summary>
		/// A building qualifies when it has a generate item whose collect status is not COMPLETE.
		/// The team branch tests both conditions in the loop. The solo branch reads the per-id
		/// generatingBuildings list and filters only on collect status.
		/// </summary>
		private List<BuildingModel> GetGeneratingBuildings(UserModel user, BuildingModel building)
		{
			var generatingBuildings = new List<BuildingModel> ();
			// Team data is keyed by the user object, while the solo lists are keyed by user.id.
			if (Session.current.isTeamMulti) 
			{
				var teamGeneratingBuildings = user.buildings.teamBuildings [user].Where (s=>{
					if(s.available){
						return true;
					}
					return false;
				}).ToList ();

				foreach (var info in teamGeneratingBuildings) 
				{
					if (info.isPromoting || info.isPromotionCompletable){
						continue;
					}
					if (info.def.type.disableProductGenerateSkill){
						continue;
					}
					if(info.HasGenerateItem() && info.GetCollectStatus () != BuildingModel.CollectStatus.COMPLETE){
						generatingBuildings.Add (info);
					}
				}
			} 
			else 
			{
				var userGeneratingBuildings = user.buildings.generatingBuildings[user.id].Where (s=>{
					if(s.available && s.GetCollectStatus ()  != BuildingModel.CollectStatus.COMPLETE){
						return true;
					}
					return false;
				}).ToList ();
				foreach (var info in userGeneratingBuildings) 
				{
					if (info.isPromoting || info.isPromotionCompletable){
						continue;
					}
					if (info.def.type.disableProductGenerateSkill){
						continue;
					}
					generatingBuildings.Add (info);
				}					
			}
			return generatingBuildings;
		}

		/// <summary>
		/// A building qualifies while its collectable product count is below its product item's
		/// item number. For example, 2 collectable out of 5 qualifies, but 5 out of 5 does not.
		/// </summary>
		private List<BuildingModel> GetProducingBuildings(UserModel user, BuildingModel building)
		{
			var producingBuildings = new List<BuildingModel> ();
			if (Session.current.isTeamMulti) 
			{
				var teamGeneratingBuildings = user.buildings.teamBuildings [user].Where (s=>{
					if(s.available){
						return true;
					}
					return false;
				}).ToList ();					

				foreach (var info in teamGeneratingBuildings) 
				{
					if (info.isPromoting || info.isPromotionCompletable){
						continue;
					}
					if (info.def.type.disableProductGenerateSkill){
						continue;
					}
					// Because of the && order, GetItemNum is only called on buildings for which
					// HasProductItem is true.
					if (info.HasProductItem() 
						&& info.GetCollectableProductCount() < info.productItem.GetItemNum()) {
						producingBuildings.Add (info);
					}
				}
			} 
			else 
			{
				var userGeneratingBuildings = user.buildings.producingBuildings[user.id].Where (s=>{
					if(s.available && s.GetCollectableProductCount() < s.productItem.GetItemNum()){
						return true;
					}
					return false;
				}).ToList ();		

				foreach (var info in userGeneratingBuildings) 
				{
					if (info.isPromoting || info.isPromotionCompletable){
						continue;
					}
					if (info.def.type.disableProductGenerateSkill){
						continue;
					}
					producingBuildings.Add (info);
				}					
			}
			return producingBuildings;
		}

		/// <summary>
		/// A building qualifies when it has a fish entry whose remainingFishing is above zero
		/// seconds. Unlike the other collectors, the solo branch scans every user building rather
		/// than a per-id list.
		/// </summary>
		private List<BuildingModel> GetFishingBuildings(UserModel user, BuildingModel building)
		{
			var fishingBuildings = new List<BuildingModel> ();
			if (Session.current.isTeamMulti) 
			{
				var teamGeneratingBuildings = user.buildings.teamBuildings [user].Where (s=>{
					if(s.available){
						return true;
					}
					return false;
				}).ToList ();					

				foreach (var info in teamGeneratingBuildings) 
				{
					if (info.isPromoting || info.isPromotionCompletable){
						continue;
					}
					if (info.def.type.disableProductGenerateSkill){
						continue;
					}					
					if (info.fish != null) 
					{
						var productCount = info.fish.remainingFishing;
						if(productCount.TotalSeconds > 0)
						{
							fishingBuildings.Add (info);
						}
					}
				}
			} 
			else 
			{
				var userGeneratingBuildings = user.buildings.Where (s => {
					if(s.available){
						return true;
					}
					return false;
				}).ToList ();		

				foreach (var info in userGeneratingBuildings) 
				{
					if (info.isPromoting || info.isPromotionCompletable){
						continue;
					}
					if (info.def.type.disableProductGenerateSkill){
						continue;
					}					
					if (info.fish != null) {
						if( info.fish.remainingFishing.TotalSeconds > 0){
							fishingBuildings.Add (info);
						}
					}
				}					
			}
			return fishingBuildings;
		}
			
        /// <summary>
        /// All three lists are computed up front, even when fishing is disabled. In that case the
        /// fishing list is emptied below, so the user model receives no fishing buildings.
        /// </summary>
        public override void Invoke(UserModel user, BuildingModel building)
        {
			var generatingBuildings = GetGeneratingBuildings (user, building);
			var producingBuildings = GetProducingBuildings (user, building);
			var fishingBuildings = GetFishingBuildings (user, building);
			Debug.Log (fishingBuildings.Count);

			bool hasProductItem = producingBuildings
				.Any (x => x.HasProductItem ());
			// hasFishing ends up true when there is no fishing work to count: either fishing is
			// enabled but no building qualifies, or fishing is disabled.
			bool hasFishing = false;
			if (skillParam.isFishing) 
			{
				if (fishingBuildings.Count () == 0) {
					hasFishing = true;
				}
			} 
			else 
			{
				fishingBuildings.Clear ();
				hasFishing = true;
			}
			Debug.Log(generatingBuildings.Count);
			Debug.Log(hasProductItem);
			Debug.Log(hasFishing);
			// The skill is rejected only when all three categories are empty. For example, with
			// isFishing true and one fishing building, hasFishing is false and the skill proceeds.
			if (!hasProductItem && generatingBuildings.Count () == 0 && hasFishing != false) {
				var message = descDef.staff.notInvokableMessages [0];
				GameUI.Instance.ShowAlertDialog (message, () => {
				});

				// Both this path and the PriceCheck failure callback call PrepareActiveSkill, so
				// every path that does not run the skill re-prepares the building's active skill.
				building.PrepareActiveSkill ();
			} else 
			{
				// The lists are built before PriceCheck runs and are captured unchanged by the
				// success callback.
				this.PriceCheck (user, building, () => {
					user.GetFinishAllProductGenerateItemSkill (building, generatingBuildings, producingBuildings, fishingBuildings);
				}, () => {
					building.PrepareActiveSkill ();
				}); 
			}
        }
    }
}
