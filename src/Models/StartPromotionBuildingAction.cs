/*
 * Server action that starts a promotion, which merges material buildings into a main building. The
 * constructor snapshots the inputs. It keeps the items as a copied list, the promotion def and the
 * materials as references, the rotation, and the promotion's coin and point cost. It also records
 * the total coins collectable from the main and material buildings. PrepareImpl pays spendingPrice
 * when the user is manageable and locks the main building and every material. ExecuteImpl resolves
 * the materials and starts the promotion. It then credits the collected coins to the user and
 * marks the session dirty. FinishImpl returns true without calling the base.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// 建物の昇格開始サーバーアクション
	/// </summary>
	[MultiPlayAction(false),
	PresidentAction(ActionType.Building_createPromote)]
	public class StartPromotionBuildingAction : BuildingAction {
		#region ShijimiTrace('s)
		public StartPromotionBuildingAction():base(){}

		public StartPromotionBuildingAction(UserModel user, PriceModel price, PromotionContext context)
			: base(context.mainBuilding)
		{
			m_items = price.items.ToList();
			// Kept as a reference that the promotionDef property resolves through Value.
			m_promotionDef = context.promotion.Reference;
			// Materials are held as references into the buildings collection and resolved again on
			// use.
			m_materials = context.materials.Reference().ToList();
			m_rotation = context.rotation;
			// Example: the main building holds 120 collectable coins and two materials hold 30 and
			// 0, so m_collectedCoin is 150.
			m_collectedCoin = context.GetAllBuildings().Select(x => x.GetCollectableCoins(user)).Sum();
			// Coin and point come from the promotion's price; the price argument supplies only the
			// items, plus gold in the gold subclass.
			m_coin = (long)context.promotion.price.coin;
			m_point = (long)context.promotion.price.point;
		}

		[SerializableField("buildings", "昇格の素材に使う他の建物")]
		protected List<CollectionManager<BuildingModel>.Ref> m_materials;
		[SerializableField("buildingPromotionId", "昇格に使用したDef")]
		protected Def<BuildingPromotionDef>.Ref m_promotionDef;
		[SerializableField("rotation", "ランクアップに伴いtargetにセットする回転")]
		protected bool m_rotation;
		[SerializableField("collectedCoin", "ランクアップ直前に回収したコイン数")]
		protected int m_collectedCoin;
		[SerializableField("coin", "実際に昇格に使用したコイン")]
		protected long m_coin;
		[SerializableField("point", "実際に昇格に使用したバトルポイント")]
		protected long m_point;
		[SerializableField("items", "実際に昇格に使用したアイテム")]
		protected List<ItemModel> m_items = new List<ItemModel>();

		public BuildingPromotionDef promotionDef { get { return m_promotionDef.Value; } }
		public bool rotation { get { return m_rotation; } }
		public int collectedCoin { get { return m_collectedCoin; } }
		public long coin { get { return m_coin; } }
		public long point { get { return m_point; } }
		/// <summary>
		/// Zero in this class, so no gold is charged unless StartPromotionBuildingWithGoldAction
		/// overrides it.
		/// </summary>
		protected virtual int gold { get { return 0; } }
		/// <summary>
		/// Rebuilt on each read. Example: coin 500, gold 0, point 10 and one item give
		/// PriceModel(500, 0, 10, items).
		/// </summary>
		public virtual PriceModel spendingPrice {
			get {
				return new PriceModel(m_coin, gold, m_point, m_items);
			}
		}
		#endregion

		#region PromotionStart's methods
		/// <summary>
		/// A lazy iterator: the main building comes first, then each material in stored order. Each
		/// enumeration looks them up again in user.buildings.
		/// </summary>
		public IEnumerable<BuildingModel> GetAllBuildings(UserModel user)
		{
			yield return GetValue(user.buildings);	// 主体の建物

			// 素材の建物
			foreach (var materialRef in m_materials) {
				yield return materialRef.GetValue(user.buildings);
			}
		}
		#endregion

		#region SocketAction's methods
		/// <summary>お金と資材の消費</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool PrepareImpl(UserModel user) {
			
			if (IsManageable (user)) {
				user.Pay (spendingPrice);
			}

			// Nothing is resolved yet here; the lookups happen as the loop below enumerates.
			var allBuildings = GetAllBuildings(user);
			// サーバーアクションの作りに問題があり、昇格の素材の建物が他のサーバーアクションのロック対象に含まれてしまう為対処
			foreach (var building in allBuildings) {
				Lock(building);
			}

			return true;
		}

		/// <summary>建物の昇格を開始する</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool ExecuteImpl(UserModel user) {
			var target = GetValue(user.buildings);

			// 昇格を開始する。
			user.buildings.PromotionStart(user, promotionDef, target, m_materials.Values(user.buildings), rotation);

			// マグロ収穫分のお金を反映する
			user.coin += m_collectedCoin;

			// 保存
			currentSession.SetDirty();

			// 成功
			return true;
		}

		/// <summary>昇格の素材である建物の破棄</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool FinishImpl(UserModel user) {
			// Returns true without the base finish.
			return true;
		}
		#endregion
	}

}
