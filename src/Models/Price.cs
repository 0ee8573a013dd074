/*
 * PriceModel holds an amount of coins, gold, battle points and items. Its arithmetic never changes
 * the instance; each operation builds a new one, and the four-argument constructor copies every
 * item entry. ItemsExtensions supplies the matching per-item list arithmetic. TimeBoostGold
 * derives a gold price from remaining time.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace President.Models
{
	/// <summary>
	/// 価格。
	/// コインやゴールドの価格など。
	/// </summary>
	public class PriceModel
	{
		[SerializableField("coin")] public XorLong coin;
		[SerializableField("gold")] public XorInt gold;
		[SerializableField("point", "バトルポイント")] public XorLong point;
		[Optional]
		[SerializableField("items", "資産アイテム")] public List<ItemModel> items = new List<ItemModel>();

		/// <summary>
		/// Every caller shares this one instance, and its fields are public and mutable, so any
		/// change to it would be seen everywhere.
		/// </summary>
		public static readonly PriceModel Empty = new PriceModel(0, 0, 0);

		/// <summary>
		/// True only for a pure coin price: positive coins and nothing else, with a null items list
		/// counted as empty.
		/// </summary>
		public bool isCoinPrice { get { return ((long)coin > 0) && ((int)gold == 0) && ((long)point == 0) && (items == null || items.Count == 0); } }
		public bool isEmpty
		{
			get
			{
				// Any nonzero amount, even a negative one, makes the price non-empty.
				return (
					(long)coin == 0 && 
					(int)gold == 0 && 
					(long)point == 0 &&
					items.IsNullOrEmpty()
					);
			}
		}

		public PriceModel()
		{
		}

		public PriceModel(long coin, int gold)
			: this(coin, gold, 0)
		{
		}

		/// <summary>
		/// Items keep the field initializer's empty list here.
		/// </summary>
		public PriceModel(long coin, int gold, long point)
		{
			this.coin = coin;
			this.gold = gold;
			this.point = point;
		}

		/// <summary>
		/// Each entry is copied into a new ItemModel, so later count changes on the result do not
		/// reach the caller's list; null becomes an empty list.
		/// </summary>
		public PriceModel(long coin, int gold, long point, List<ItemModel> items)
		{
			this.coin = coin;
			this.gold = gold;
			this.point = point;
			if(items != null)
			{
				var _items = new List<ItemModel>();
				foreach(var item in items)
				{
					_items.Add(new ItemModel(item.item, item.count));
				}
				this.items = _items;
			}
			else
			{
				this.items = new List<ItemModel>();
			}
		}
		
		public PriceModel(PriceModel price)
			: this(price.coin, price.gold, price.point, price.items)
		{
		}

		/// <summary>
		/// Only coins are scaled, truncating the fraction: 999 coins at rate 0.5 gives 499.
		/// </summary>
		public PriceModel DiscountCoin(float rate)
		{
			return new PriceModel((int)(coin * rate), gold, point, items);
		}

		/// <summary>
		/// Currencies are summed, and item counts are combined per item as Merge does.
		/// </summary>
		public PriceModel Add(PriceModel addModel)
		{
			return new PriceModel(coin + addModel.coin, gold + addModel.gold, point + addModel.point, items.Merge(addModel.items));
		}

		/// <summary>
		/// Item counts drop only for items this price already holds; items found only in the other
		/// price are ignored.
		/// </summary>
		public PriceModel Sub(PriceModel mulModel)
		{
			return new PriceModel(coin - mulModel.coin, gold - mulModel.gold, point - mulModel.point, items.Sub(mulModel.items));
		}

		public PriceModel Mul(int value)
		{
			return new PriceModel(coin * value, gold * value, point * value, items.Mul(value));
		}

		/// <summary>
		/// Each currency is scaled and truncated: 3 gold times 1.5 gives 4. Item counts are
		/// multiplied by the value cast to int, so 1.5 multiplies them by 1.
		/// </summary>
		public PriceModel Mul(float value)
		{
			return new PriceModel((long)((long)coin * value), (int)((int)gold * value), (long)((long)point * value), items.Mul((int)value));
		}

		/// <summary>
		/// Item counts use integer division, so a count of 7 divided by 2 gives 3.
		/// </summary>
		public PriceModel Div(int value)
		{
			return new PriceModel(coin / value, gold / value, point / value, items.Div(value));
		}

		public PriceModel AddCoin(int value)
		{
			return new PriceModel(coin + value, gold, point, items);
		}

		public PriceModel AddGold(int value)
		{
			return new PriceModel(coin, gold + value, point, items);
		}

		public PriceModel AddPoint(int value)
		{
			return new PriceModel(coin, gold, point + value, items);
		}

		/// <summary>
		/// Every amount and item count is negated, so adding the result to the original cancels
		/// each currency.
		/// </summary>
		public PriceModel Reverse()
		{
			var ncoin = -(long)coin;
			var ngold = -(int)gold;
			var npoint = -(long)point;
			var nitems = items.IsNullOrEmpty() ? Enumerable.Empty<ItemModel>().ToList() : items.Select(x => new ItemModel(x.item.Reference, -x.count)).ToList();
			return new PriceModel(ncoin, ngold, npoint, nitems);
		}

		/// <summary>
		/// 残り時間から、必要になるゴールドの額を算出する。
		/// </summary>
		public static PriceModel TimeBoostGold(TimeSpan span)
		{
			// A negative remaining time costs nothing; zero still continues and is charged the
			// 1-gold minimum.
			if (TimeSpan.Zero > span)
			{
				return Empty;
			}
			// Gold is (minutes / 5) raised to 0.533, rounded, and at least 1: 60 minutes gives
			// 12^0.533 ≈ 3.76, which rounds to 4.
			var val = (int)Math.Max(1f, Math.Round(Math.Pow(span.TotalMinutes / 5f, 0.533f)));
			var price = new PriceModel(0L, val, 0L);
			return price;
		}

		public override string ToString()
		{
			string value = string.Empty;
			// Only positive currencies are listed, each with its unit text and a trailing space,
			// followed by every item's count and name.
			if ((long)coin > 0L)
			{
				value += coin + "コイン ";
			}
			if ((int)gold > 0)
			{
				value += gold + "ダイヤモンド ";
			}
			if ((long)point > 0L)
			{
				value += point + "スターコイン ";
			}
			foreach (ItemModel item in items)
			{
				value = value + item.count + item.item.name + " ";
			}
			return value;
		}

		/// <summary>
		/// Yields one icon for each positive currency, in the order coin, gold, point, then each
		/// item's own icon.
		/// </summary>
		public IEnumerable<SpriteRepresentation> GetIcons()
		{
			if(coin.value > 0L)
			{
				yield return SpriteRepresentation.UI("CB_UI_Icon_Coin02_A_001");
			}
			if(gold.value > 0)
			{
				yield return SpriteRepresentation.UI("CB_UI_Icon_Cash01_A_001");
			}
			if(point.value > 0L)
			{
				yield return SpriteRepresentation.UI("CB_UI_Icon_Bp01_A_001");
			}
			foreach(var item in items)
			{
				yield return item.item.icon;
			}
		}
	}

	/// <summary>
	/// Item-list arithmetic: every method returns null for a null list, and otherwise builds new
	/// ItemModel entries while leaving the input list unchanged.
	/// </summary>
	public static class ItemsExtensions
	{
		public static List<ItemModel> Mul(this List<ItemModel> items, int val)
		{
			if (items == null) { return null; }
			return items.Select(x => new ItemModel(x.item, x.count * val)).ToList();
		}

		public static List<ItemModel> Merge(this List<ItemModel> items, List<ItemModel> other)
		{
			if (items == null) { return null; }
			var merged = items.Select(x => new ItemModel(x.item, x.count)).ToList();
			foreach (var o in other)
			{
				// Entries match when their items compare equal with ==. A match adds counts, so 2
				// and 3 of the same item give 5; otherwise a copy of the other entry is appended.
				var item = merged.Find(x => x.item == o.item);
				if (item != null)
				{
					item.count += o.count;
				}
				else
				{
					merged.Add(new ItemModel(o.item, o.count));
				}
			}
			return merged;
		}

		public static List<ItemModel> Sub(this List<ItemModel> items, List<ItemModel> other)
		{
			if (items == null) { return null; }
			var sub = items.Select(x => new ItemModel(x.item, x.count)).ToList();
			foreach (var o in other)
			{
				// Entries in other that have no match here are dropped, not added as negatives.
				var item = sub.Find(x => x.item == o.item);
				if (item != null)
				{
					item.count -= o.count;	// 減算はゼロを下回ることを許容する（支払いの後に、増加の申請が来るので、その補正のため）
				}
			}
			return sub;
		}

		public static List<ItemModel> Div(this List<ItemModel> items, int value)
		{
			if (items == null) { return null; }
			return items.Select(x => new ItemModel(x.item, x.count / value)).ToList();
		}

		/// <summary>
		/// Counts round up, so 7 divided by 2 gives 4 instead of 3.
		/// </summary>
		public static List<ItemModel> CeilDiv(this List<ItemModel> items, int value)
		{
			if (items == null) { return null; }
			return items.Select(x => new ItemModel(x.item, UnityEngine.Mathf.CeilToInt(x.count / (float)value))).ToList();
		}
	}
}
