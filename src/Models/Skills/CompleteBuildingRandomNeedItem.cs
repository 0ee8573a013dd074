/*
 * Active skill that completes a randomly chosen unfinished or still-promoting building and costs
 * only items. If the user lacks the items, a buy panel lets them pay with gold instead.
 * Deserialize fills the skill parameters and the inherited definition fields from a serialized
 * dictionary. Invoke builds the target list, picks one target, and passes the matching user call
 * to PriceCheck, with PrepareActiveSkill as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.App.MainStates;

namespace President.Models.Skills {

	[StaticSerializable, SubClass(SkillType.COMPLETE_BUILDING_RANDOM_WITH_ITEM)]
	public class CompleteBuildingRandomNeedItem : President.Models.Defs.BuildingActiveSkill, IStaticSerializable {
		
		/// <summary>
		/// Values read from the skill's skillParam entry. Both times are stored as XorInt and
		/// exposed as plain ints.
		/// </summary>
		public class BuildingsSkillParam {
			[SerializableField("cameraTime", "カメラの移動タイム")]
			protected XorInt m_cameraTime;
			[SerializableField("removeTime", "完成遅延タイム")]
			protected XorInt m_removeTime;
			[SerializableField("needItems", "必要アイテム")]
			protected List<ItemModel> m_needItems;

			public int cameraTime { get { return ((int)m_cameraTime); } }
			public int removeTime { get { return ((int)m_removeTime); } }
			public List<ItemModel> needItems { get { return m_needItems; } }
		}

		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_coolTime = new DicKey("coolTime");
		private static DicKey __m_price = new DicKey("price");
		private static DicKey __m_coefficient = new DicKey("coefficient");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");
		
		
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;

		
		/// <summary>
		/// Each key is pushed before it is read and popped afterwards, so reads always start from
		/// the skill's root. skillParam, skillId and coolTime are always pushed. Price,
		/// coefficient, description and enabledSceneType are read only when TryPush finds them,
		/// otherwise those fields keep their current values.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			IDeserializationRoot __other_value = null;
			__other_value = dic.Push(__m_skillParam);
			m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), __other_value);
			dic.Pop();
			__other_value = dic.Push(__m_DescDef);
			// A missing or null skillId gives a null definition reference. Otherwise the integer
			// id is wrapped in an XorInt reference.
			this.m_DescDef = ((__other_value != null) && !__other_value.isNull) ? new President.Def<Models.Defs.ActiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(__other_value.intValue), ctx)) : null;
			dic.Pop();
			__other_value = dic.Push(__m_coolTime);
			this.m_coolTime = (ScalableTimeSpan)President.ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), __other_value);
			dic.Pop();
			if (dic.TryPush(__m_price)) {
				__other_value = dic;
				this.m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), __other_value);
				dic.Pop();
			}
			if (dic.TryPush(__m_coefficient)) {
				__other_value = dic;
				this.m_coefficient = new XorFloat(__other_value.floatValue, ctx);
				dic.Pop();
			}
			if (dic.TryPush(__m_description)) {
				__other_value = dic;
				this.m_description = (TranslateModel)President.ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __other_value);
				dic.Pop();
			}
			if (dic.TryPush(__m_enabledSceneType)) {
				__other_value = dic;
				this.m_enabledSceneType = (Models.Defs.SkillInvokeSceneType)((int)ObjSerializer.DeserializeEnum(ctx, typeof(Models.Defs.SkillInvokeSceneType), __other_value));
				dic.Pop();
			}
		}

		public BuildingsSkillParam skillParam { get {
				return (m_skillParam);
			} }

		public override SkillTargetType skillTargetType { get {
				return (SkillTargetType.NONE);
			} }

		public override void Invoke(UserModel user, BuildingModel building) {
			List<BuildingModel> targetBuildingList = new List<BuildingModel>();
			if (Session.current.isTeamMulti) {
				// Team targets are buildings that are neither completed nor already completable.
				// The base model of each promoting building whose promotion is not yet completable
				// is also added, but only if it is not already in the list.
				targetBuildingList = user.buildings.teamBuildings[user].Where(x => !x.isCompletable && !x.completed).ToList();
				var TemProcessBuildingList = user.buildings.teamBuildings[user].Where(x => x.isPromoting == true && x.isPromotionCompletable != true);
				foreach (var building1 in TemProcessBuildingList) {
					if (!targetBuildingList.Contains(building1.basePromotionModel)) {
						targetBuildingList.Add((building1.basePromotionModel));
					}
				}
			} else {
				// Solo targets come from the session's incomplete buildings that are not
				// completable. The base model of each promoting building whose promotion is not
				// completable is appended as found.
				targetBuildingList = Session.current.buildings.incompleteBuildings[user].Where(x => !x.isCompletable).ToList();
				List<BuildingModel> TempProcessBuildingList = user.buildings.promotingBuildings[user].Where(x => !x.isPromotionCompletable ).ToList();
				if(TempProcessBuildingList.Any())
				{
					foreach (var building1 in TempProcessBuildingList) {

						targetBuildingList.Add((building1.basePromotionModel));
					}
				}
			}
			// With no target, the first not-invokable message is shown and the skill is reset with
			// PrepareActiveSkill. The method returns before anything is charged.
			if(targetBuildingList.Count() == 0){
				string message = descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message, () =>{});
				building.PrepareActiveSkill();
				return;
			}
			BuildingModel targetBuilding = UnityUtils.Choose<BuildingModel>(targetBuildingList);
			// The cost is the needed items only: the three numeric amounts are zero.
			var price = new PriceModel (0, 0, 0, skillParam.needItems);
			// If the items can't be paid, the panel's gold callback goes through PriceCheck with
			// the gold variant, and cancelling resets the skill. Invoke returns either way.
			if (!(bool)user.IsPayable(price)) {
				var state = SingletonBehaviour<President.App.Main>.Instance.GetCurrentState() as Base;
				state.ShowBuyItemPanel(skillParam.needItems, gold => {
					PriceCheck(user, building, () => {
						user.GetCompleteBuildingRandomWithItemWithGoldActiveSkill(building, targetBuilding, gold);
					}, building.PrepareActiveSkill);
				}, () => {
					building.PrepareActiveSkill();
				});
				return;
			}
			// When the items are payable, PriceCheck is given the item-cost completion, with
			// PrepareActiveSkill as its fallback callback.
			PriceCheck(user, building, () => {
				user.GetCompleteBuildingRandomWithItemActiveSkill(building, targetBuilding, price);
			}, building.PrepareActiveSkill);
		}
	}
}
