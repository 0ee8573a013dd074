/*
 * Shared base for item-producing states. It builds the item balloon, wires every button in it
 * (inactive ones included) to send "__Collect" to the building, and removes the balloon on leave.
 * Subclasses supply the icon sprite through GetItemIconImage and decide when to add the balloon.
 * ShotEffect and SetItemIconBase let them drive the reward effect and the icon's status look.
 */
using UnityEngine;
using Message;

using President.Models;
using President.Models.Defs;

namespace President.Grid.ProduceControllerStates
{
	/// <summary >
	/// Produce item.
	/// </summary>
	public abstract class ItemProducer : Base
	{
		/// <summary>
		/// Protected so subclasses can add it to the building's balloon list when an item is ready.
		/// </summary>
		protected PrefabHolder<GameObject> itemIconInstance;
		private ItemIconController m_itemIconController;

		protected abstract SpriteRepresentation GetItemIconImage();

		protected ItemProducer() : base()
		{
		}

		protected override void EnterImpl()
		{
			itemIconInstance = new PrefabHolder<GameObject>(controller.itemIcon, instance => {
				instance.transform.Setup(building.balloonRoot, new Vector3(0, 0, -100));
				foreach (Button btn in instance.GetComponentsInChildren<Button>(true)){
					btn.InjectHandler(building.gameObject, "__Collect");
				}
				instance.name = "ItemIcon";
				// Buildings whose type disables the product-generate skill get the
				// SpeedUpBonusOnly icon style; all others get Normal.
				var iconType = (building.model.def.type.disableProductGenerateSkill)
					? ItemIconController.IconType.SpeedUpBonusOnly
					: ItemIconController.IconType.Normal;
				m_itemIconController = instance.GetComponent<ItemIconController>();
				m_itemIconController.SetIconType(iconType);
				Animator anim = m_itemIconController.anim;
				anim.SetBool("Collectable", true);
				anim.SetBool("EnableIcon", true);
				// GetItemIconImage is called when the icon is created, so the subclass's data must
				// be ready then. SelectiveProducer, for example, needs a non-null productItem.
				m_itemIconController.SetItemIcon(GetItemIconImage());
			}, null);
		}

		protected override void LeaveImpl()
		{
			building.balloon.RemoveBalloon(itemIconInstance);
		}

		private void CollectEffect(ItemDef def, int count, Vector3 offset)
		{
			// Nothing is shown for a null definition or a zero count.
			if(def == null || count == 0) return;

			ItemModel item = new ItemModel(def, count);
			// The effect starts 60 units above the balloon root, plus the caller's offset.
			var pos = building.balloonRoot.position + new Vector3(0.0f, 60.0f, 0.0f) + offset;
			Singleton<CollectCoinEffect>.I.ShotItem(pos, item);
		}

		//-------------------------------------------------------------------------------
		/// <summary>
		/// 回収エフェクト生成
		/// </summary>
		/// <param name="item">アイテム定義.</param>
		/// <param name="count">個数.</param>
		//-------------------------------------------------------------------------------
		protected void ShotEffect(ItemDef item, int count, bool rare = false)
		{
			RewardEffectController rewardEffect = building.GetComponent<RewardEffectController>();
			// Without a RewardEffectController on the building, no effect plays.
			if(!rewardEffect) return;

			rewardEffect.ShotItemEffect(item, count, rare);
		}

		protected void SetItemIconBase(BuildingModel.CollectStatus stat)
		{
			// Unity null check: until the icon is created the controller is null and the call is
			// skipped.
			if(m_itemIconController)
			{
				m_itemIconController.SetItemIconBase(stat, true);
			}
		}
	}
}
