/*
 * ProductItemModel keeps a building's queue of production entries with one start time for the
 * whole queue; each entry pairs a product definition with its result items. Entry i counts as
 * complete once the start time plus the durations of entries 0 through i has passed and every one
 * of those entries has results. The start time is set when an item enters an empty queue, and
 * callers can shift or reset it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
	/// <summary>
	/// 建物の生産品。
	/// </summary>
	public class ProductItemModel
	{
		[SerializableField("time")] DateTime m_startedAt;
		[SerializableField("productItems"), TemporaryOptional]
		List<ProductUpgradeItemModel> m_products = new List<ProductUpgradeItemModel>();

		public ProductItemModel() { }
		public ProductItemModel(Defs.BuildingProductItemDef def)
		{
			AddReservingItem(def.Reference);

		}

		/// <summary>
		/// When VersionContext is compatible with FixProductItemInsufficient, the building's
		/// collected-at offset is added to the stored start; otherwise the stored value is returned
		/// alone.
		/// </summary>
		public DateTime GetStartedAt(BuildingModel building)
		{
			if(VersionContext.IsCompatibleWith(App.VersionNumber.FixProductItemInsufficient))
			{
				return m_startedAt + building.GetCollectedAtOffset();
			}
			else
			{
				return m_startedAt;
			}
		}

		public void AddStartedAt(TimeSpan span)
		{
			m_startedAt = m_startedAt + span;
		}

		public void SetStartedAt(DateTime time)
		{
			m_startedAt = time;
		}

		/// <summary>
		/// An index past the end of the queue gives null instead of throwing.
		/// </summary>
		public Defs.BuildingProductItemDef GetItem(int index = 0)
		{
			if(m_products.Count <= index) { return null; }
			return m_products[index].product;
		}

		public List<UpgradeItemModel> GetResult(int index = 0)
		{
			if(m_products.Count <= index) { return null; }
			return m_products[index].items;
		}

		/// <summary>
		/// Entries are overwritten by position and extra results are appended; existing entries
		/// beyond results.Count stay as they were.
		/// </summary>
		public void SetProducts(List<ProductUpgradeItemModel> results)
		{
			for(int i = 0; i < results.Count; ++i)
			{
				if(m_products.Count > i) { m_products[i] = results[i]; }
				else { m_products.Add(results[i]); }
			}
		}

		public void AddReservingItem(Def<Defs.BuildingProductItemDef>.Ref _ref)
		{
			// Only an item added to an empty queue resets the start time; later items queue behind
			// it without moving it.
			if(GetItemNum() == 0) { m_startedAt = TimeProvider.Instance.GetTime(); }
			m_products.Add(new ProductUpgradeItemModel(_ref.Value));
		}

		public void RemoveFirstItem()
		{
			// Removing the head leaves the shared start time unchanged.
			if(GetItemNum() > 0)
			{
				m_products.RemoveAt(0);
			}
		}

		public bool isCompletedItem(BuildingModel model, int index)
		{
			if(GetItemNum() <= index) { return false; }
			// 生産結果を持っていないなら完成していないのも当然
			if(m_products.Take(index + 1).Any(p => (p.items == null))) { return false; }

			// Durations accumulate in queue order: a start of 10:00 with entries of 5 and 10
			// minutes completes entry 1 at 10:15.
			DateTime span = GetStartedAt(model);
			DateTime now = TimeProvider.Instance.GetTime();
			for(int i = 0; i <= index; ++i)
			{
				var def = GetItem(i);
				var items = GetResult(i);
				if(def == null || items == null) { return false; }
				span = span + def.time;
				if(now < span) { return false; }
			}
			return true;
		}

		public int GetItemNum()
		{
			return m_products.Count;
		}
	}

	/// <summary>
	/// 建物の生産品に紐付けたアップグレードアイテム
	/// </summary>
	public class ProductUpgradeItemModel
	{
		/// <summary>
		/// m_items is never set by the constructors, so an entry made by AddReservingItem has null
		/// results until SetProducts or deserialization replaces it, and isCompletedItem treats
		/// that entry as unfinished.
		/// </summary>
		[SerializableField("productItemId")] protected Def<Defs.BuildingProductItemDef>.Ref m_productItem;
		[SerializableField("upgradeItems")] protected List<UpgradeItemModel> m_items;

		public ProductUpgradeItemModel(){}
		public ProductUpgradeItemModel(Defs.BuildingProductItemDef productItem)
		{
			m_productItem = productItem.Reference;
		}

		public Defs.BuildingProductItemDef product { get { return m_productItem.Value; } }
		public List<UpgradeItemModel> items { get { return m_items; } }
	}

	/// <summary>
	/// アップグレードアイテム
	/// </summary>
	public class UpgradeItemModel : ItemModel
	{
		/// <summary>
		/// Starts at 1 unless a constructor or data sets it.
		/// </summary>
		[Optional]
		[SerializableField("rarity")] protected XorInt m_rarity = 1;

		public UpgradeItemModel(){}

		public UpgradeItemModel(Defs.ItemDef item, int count, int rarity)
			: base(item, count)
		{
			m_rarity = rarity;
		}

		public int rarity
		{
			get { return m_rarity; }
			set { m_rarity = value; }
		}
	}

	public static class ProductItemsExtension
	{
		/// <summary>
		/// False both when the building has no production model and when its queue is empty.
		/// </summary>
		public static bool HasProductItem(this BuildingModel building) { return building.productItem != null && building.productItem.GetItemNum() > 0; }
	}
}
