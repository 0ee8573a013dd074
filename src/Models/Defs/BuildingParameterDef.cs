/*
 * Holds one level's worth of parameters for a building: resource supply and demand, coin
 * production, buyout and level-up costs, HP and candidate object ids. Deserialize reads each field
 * from a dictionary-like root with paired Push/Pop calls and wraps every integer in an XorInt
 * built with the serialization context. Keys read through TryPush are optional, so their field
 * initializers remain as defaults when the key is absent. The static lookups go through
 * LevelIndexer by building and level, and the extension class chains them into next, previous and
 * promotion navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Message;

using UnityEngine;

using President.Models;
using President.Models.Defs.Internals;



namespace President.Models.Defs
{
	[StaticSerializable]
	public class BuildingParameterDef
		: Def<BuildingParameterDef>, IStaticSerializable, ILevelable, IBuildingParameter, IHasBuildingDef, IHasBuildingParameter
	{
		/// <summary>
		/// Reference to the owning building, read through Value by building, IHasBuildingDef.def
		/// and ILevelable.tag; it is set to null when the buildingId entry is missing or null.
		/// </summary>
		[SerializableField("buildingId")]
		BuildingDef.Ref m_building;
		[SerializableField("level")]
		protected XorInt m_level;
		[SerializableField("effectRangeX", "影響範囲Y")]
		protected XorInt m_effectRangeX;
		[SerializableField("effectRangeY", "影響範囲Y")]
		protected XorInt m_effectRangeY;
		[SerializableField("electricity", "この建物が供給する電力")]
		protected XorInt m_electricity;
		[SerializableField("water", "この建物が供給する水力")]
		protected XorInt m_water;
		[SerializableField("needElectricity", "建物が消費する電力")]
		protected XorInt m_needElectricity;
		[SerializableField("needWater", "建物が消費する水力")]
		protected XorInt m_needWater;
		[SerializableField("peopleCapacity", "建物が収容できる人口")]
		protected XorInt m_peopleCapacity;
		[SerializableField("people", "建物が供給できる人口")]
		protected XorInt m_people;
		[SerializableField("increaseTime", "コインが最大まで貯まるのにかかる時間")]
		ScalableTimeSpan m_increaseTime;
		[SerializableField("maxCoin", "貯められるコインの最大枚数")]
		XorInt m_maxCoin;
		[SerializableField("saleCoin", "コイン")]
		protected XorInt m_coin;
		/// <summary>
		/// Optional: when convertItems is absent the field keeps its default null, and an explicit
		/// null in the data also leaves it null.
		/// </summary>
		[SerializableField("convertItems", "分解後のアイテム")]
		[Optional]
		protected List<Reward> m_convertItems;

		[SerializableField("buyoutTime")]
		protected ScalableTimeSpan m_buyoutTime;
		[SerializableField("buyoutCoin")]
		protected XorInt m_buyoutCoin;
		/// <summary>
		/// Optional during loading: if buyoutRateId is missing, Deserialize never touches this
		/// field, so this initializer's reference stays in place; an explicit null value replaces
		/// it with null.
		/// </summary>
		[TemporaryOptional]
		[SerializableField("buyoutRateId")]
		protected BuyoutRateDef.Ref m_buyoutRates = new BuyoutRateDef.Ref(2);

		[SerializableField("productItemNum", "生産アイテム枠数")]
		protected XorInt m_productItemNum;

		[SerializableField("levelUpTime", "建設、レベルアップ、ランクアップにかかる時間")]
		protected ScalableTimeSpan m_needTime;
		[SerializableField("levelUpCoin", "建設、レベルアップ、ランクアップにかかるコイン")]
		protected XorInt m_levelUpCoin;
		[SerializableField("repairCoin", "建設、レベルアップ、ランクアップにかかるコイン")]
		protected XorInt m_repairCoin;
		[SerializableField("levelUpPoint", "建設、レベルアップ、ランクアップにかかるバトルポイント")]
		protected XorInt m_levelUpPoint;
		[SerializableField("height", "昇格演出で使用する壁の高さ")]
		protected XorInt m_height;

		/// <summary>
		/// Candidate ids consulted by HasActiveObject and ChooseActiveObject; the empty-list
		/// initializer remains when mobIds is absent, while an explicit null in the data sets the
		/// field to null.
		/// </summary>
		[SerializableField("mobIds", "スプライト表示後にアクティブにするオブジェクトの候補リスト")]
		[TemporaryOptional]
		protected List<int> m_activatedObjects = new List<int>();

		/// <summary>
		/// Stays 100 when hp is absent, because the TryPush branch in Deserialize is the only place
		/// that overwrites it.
		/// </summary>
		[SerializableField("hp", "アタッカーの攻撃に対するHP")]
		[TemporaryOptional]
		protected XorInt m_hp = 100;

		[SerializableField("levelUpItems", "建設、レベルアップ、ランクアップにかかるアイテム")]
		protected List<ItemModel> m_levelUpItems;

		#region ILevelable

		BuildingDef IHasBuildingDef.def { get { return this.building; } }

		int ILevelable.GetValue() { return this.id; }
		long ILevelable.GetTargetValue() { return this.m_level; }

		/// <summary>
		/// The tag is the building def itself, the same object the static Get, GetDefault and
		/// GetLast methods pass to LevelIndexer.
		/// </summary>
		object ILevelable.tag { get { return this.m_building.Value; } }

		#endregion

		#region IHasBuildingParameter

		BuildingParameterDef IHasBuildingParameter.buildingParam { get { return this; } }

		#endregion

		#region IBuildingDescDef

		Vector2 IBuildingParameter.shape { get { return this.building.shape; } }
		public int cost { get { return this.building.cost; } }
		/// <summary>
		/// Built fresh on each read from the two stored ranges; for X = 3 and Y = 2 this yields (3,
		/// 2).
		/// </summary>
		public Vector2 effectRange { get { return new Vector2(this.m_effectRangeX, this.m_effectRangeY); } }

		public int electricity { get { return this.m_electricity; } }
		public int water { get { return this.m_water; } }
		public int needElectricity { get { return this.m_needElectricity; } }
		public int needWater { get { return this.m_needWater; } }
		public int peopleCapacity { get { return this.m_peopleCapacity; } }
		public int people { get { return this.m_people; } }

		public double increaseCoin { get { return this.m_maxCoin; } }
		public int coin { get { return this.m_coin; } }
		public List<Reward> convertItems { get { return m_convertItems; } }

		public ScalableTimeSpan buyoutTime { get { return this.m_buyoutTime; } }
		/// <summary>
		/// Only a coin amount is set and the other two PriceModel arguments are zero, unlike
		/// levelUpPrice, which also carries points and items.
		/// </summary>
		PriceModel IBuildingParameter.buyoutPrice { get { return new PriceModel(this.m_buyoutCoin, 0, 0); } }
		BuyoutRateDef IBuildingParameter.buyoutRates { get { return this.m_buyoutRates.Value; } }

		public int productItemNum { get { return this.m_productItemNum; } }

		public ScalableTimeSpan needTime { get { return m_needTime; } }

		#endregion

		/// <summary>
		/// Keys for Deserialize; each string must match the name in the field's SerializableField
		/// attribute (m_coin is stored under saleCoin, m_needTime under levelUpTime), so changing a
		/// name in only one place stops that field from being read.
		/// </summary>
		static DicKey __m_building = new DicKey("buildingId");
		static DicKey __m_level = new DicKey("level");
		static DicKey __m_effectRangeX = new DicKey("effectRangeX");
		static DicKey __m_effectRangeY = new DicKey("effectRangeY");
		static DicKey __m_electricity = new DicKey("electricity");
		static DicKey __m_water = new DicKey("water");
		static DicKey __m_needElectricity = new DicKey("needElectricity");
		static DicKey __m_needWater = new DicKey("needWater");
		static DicKey __m_peopleCapacity = new DicKey("peopleCapacity");
		static DicKey __m_people = new DicKey("people");
		static DicKey __m_increaseTime = new DicKey("increaseTime");
		static DicKey __m_maxCoin = new DicKey("maxCoin");
		static DicKey __m_coin = new DicKey("saleCoin");
		static DicKey __m_convertItems = new DicKey("convertItems");
		static DicKey __m_buyoutTime = new DicKey("buyoutTime");
		static DicKey __m_buyoutCoin = new DicKey("buyoutCoin");
		static DicKey __m_buyoutRates = new DicKey("buyoutRateId");
		static DicKey __m_productItemNum = new DicKey("productItemNum");
		static DicKey __m_needTime = new DicKey("levelUpTime");
		static DicKey __m_levelUpCoin = new DicKey("levelUpCoin");
		static DicKey __m_repairCoin = new DicKey("repairCoin");
		static DicKey __m_levelUpPoint = new DicKey("levelUpPoint");
		static DicKey __m_height = new DicKey("height");
		static DicKey __m_levelUpItems = new DicKey("levelUpItems");
		static DicKey __m_activatedObjects = new DicKey("mobIds");
		static DicKey __m_hp = new DicKey("hp");
		/// <summary>
		/// The id and v keys fill m_id and m_compatibleVersion, which belong to a base type rather
		/// than being declared in this class.
		/// </summary>
		static DicKey __m_id = new DicKey("id");
		static DicKey __m_compatibleVersion = new DicKey("v");
		/// <summary>
		/// Reads fields in a fixed sequence, and every Push or successful TryPush is matched by a
		/// Pop so the cursor returns to the row before the next key. Required keys are read from
		/// the node that Push returns. After TryPush the code reads from dic itself, treating it as
		/// positioned on the pushed entry.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			{
				IDeserializationRoot dataRoot = null;

				dataRoot = dic.Push(__m_building);
				// A missing or null buildingId yields a null reference rather than a Ref to some
				// id.
				m_building = dataRoot != null && !dataRoot.isNull ? new BuildingDef.Ref(new XorInt(Convert.ToInt32(dataRoot.intValue), ctx))
				 : null;
				dic.Pop();

				dataRoot = dic.Push(__m_level);
				m_level = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_effectRangeX);
				m_effectRangeX = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_effectRangeY);
				m_effectRangeY = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_electricity);
				m_electricity = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_water);
				m_water = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_needElectricity);
				m_needElectricity = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_needWater);
				m_needWater = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_peopleCapacity);
				m_peopleCapacity = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_people);
				m_people = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_increaseTime);
				m_increaseTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), dataRoot);
				dic.Pop();

				dataRoot = dic.Push(__m_maxCoin);
				m_maxCoin = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_coin);
				m_coin = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				// List entries are read by pushing each index in turn; a count of 0 gives an empty
				// list, and a null node gives a null list.
				if (dic.TryPush(__m_convertItems))
				{
					{
						IDeserializationRoot _dataRoot = dic;

						if (_dataRoot.isNull)
						{
							m_convertItems = (null);
						}
						else
						{
							var count = _dataRoot.listCount;
							m_convertItems = new List<Reward>(count);
							for (var i = 0; i < count; i++)
							{
								_dataRoot.Push(i);
								var val = (Reward)ObjSerializer.DeserializeObject(ctx, typeof(Reward), _dataRoot);
								_dataRoot.Pop();
								m_convertItems.Add(val);
							}
						}
					}
					dic.Pop();
				}


				dataRoot = dic.Push(__m_buyoutTime);
				m_buyoutTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), dataRoot);
				dic.Pop();

				dataRoot = dic.Push(__m_buyoutCoin);
				m_buyoutCoin = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();
				// When the key exists but holds null, the default reference is replaced with null.
				if (dic.TryPush(__m_buyoutRates))
				{
					dataRoot = dic;
					m_buyoutRates = dataRoot != null && !dataRoot.isNull ? new BuyoutRateDef.Ref(
						new XorInt(
						Convert.ToInt32(dataRoot.intValue), ctx)
					)
					 : null;
					dic.Pop();
				}

				dataRoot = dic.Push(__m_productItemNum);
				m_productItemNum = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_needTime);
				m_needTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), dataRoot);
				dic.Pop();

				dataRoot = dic.Push(__m_levelUpCoin);
				m_levelUpCoin = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_repairCoin);
				m_repairCoin = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_levelUpPoint);
				m_levelUpPoint = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				dataRoot = dic.Push(__m_height);
				m_height = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				// Unlike convertItems, levelUpItems is read with a plain Push, and each element is
				// deserialized as an IStaticSerializable ItemModel rather than through
				// DeserializeObject.
				dataRoot = dic.Push(__m_levelUpItems);
				{
					IDeserializationRoot _dataRoot = dataRoot;

					if (_dataRoot.isNull)
					{
						m_levelUpItems = (null);
					}
					else
					{
						var count = _dataRoot.listCount;
						m_levelUpItems = new List<ItemModel>(count);
						for (var i = 0; i < count; i++)
						{
							_dataRoot.Push(i);
							var val = (ItemModel)ObjSerializer.DeserializeIStaticSerializable(ctx, typeof(ItemModel), _dataRoot);
							_dataRoot.Pop();
							m_levelUpItems.Add(val);
						}
					}
				}
				dic.Pop();


				if (dic.TryPush(__m_activatedObjects))
				{
					{
						IDeserializationRoot _dataRoot = dic;

						if (_dataRoot.isNull)
						{
							m_activatedObjects = (null);
						}
						else
						{
							var count = _dataRoot.listCount;
							m_activatedObjects = new List<int>(count);
							for (var i = 0; i < count; i++)
							{
								_dataRoot.Push(i);
								var val = _dataRoot.intValue;
								_dataRoot.Pop();
								m_activatedObjects.Add(val);
							}
						}
					}
					dic.Pop();
				}

				if (dic.TryPush(__m_hp))
				{
					dataRoot = dic;
					m_hp = new XorInt(dataRoot.intValue, ctx);
					dic.Pop();
				}

				dataRoot = dic.Push(__m_id);
				m_id = new XorInt(dataRoot.intValue, ctx);
				dic.Pop();

				// v is optional; without it, m_compatibleVersion keeps whatever value it already
				// had.
				if (dic.TryPush(__m_compatibleVersion))
				{
					dataRoot = dic;
					m_compatibleVersion = new XorInt(dataRoot.intValue, ctx);
					dic.Pop();
				}
			}

		}

		

		public BuildingDef building => this.m_building.Value;
		public int level => this.m_level;
		/// <summary>
		/// Always resolves Def&lt;LevelDef&gt;.Get(1), regardless of this row's own level.
		/// </summary>
		public LevelDef requiredLevel => Def<LevelDef>.Get(1);

		public IHasBuildingParameter GetTemporary()
		{
			return new Models.TemporaryBoundBuilding(this);
		}
		private int effectRangeX => this.m_effectRangeX;
		private int effectRangeY => this.m_effectRangeY;
		public ScalableTimeSpan increaseTime => this.m_increaseTime;

		public int buyoutCoin => this.m_buyoutCoin;

		public int levelUpCoin => this.m_levelUpCoin;
		public int repairCoin => this.m_repairCoin;
		public int levelUpPoint => this.m_levelUpPoint;

		/// <summary>
		/// Combines coins, level-up points and items. The items come through GetLevelUpItems, so in
		/// NPC battle areas the price carries an empty item list.
		/// </summary>
		public PriceModel levelUpPrice => new PriceModel(this.levelUpCoin, 0, this.levelUpPoint, GetLevelUpItems().ToList());
		public int height => this.m_height;

		public int hp => this.m_hp;

		public bool HasActiveObject()
		{
			// Treats both a null list and an empty candidate list as having no object.
			return !m_activatedObjects.IsNullOrEmpty();
		}

		/// <summary>
		/// _targetsからm_activateObjectsにある要素を返す。
		/// 無い場合は-1を返す。
		/// </summary>
		public int ChooseActiveObject(List<int> _targets, System.Random rnd)
		{
			// Keeps only the ids present in both lists. With _targets [3, 5, 7] and candidates [5,
			// 7, 9] the pool is [5, 7]; when the lists share nothing, -1 is returned without using
			// rnd.
			var targets = _targets.Intersect(m_activatedObjects).ToList();
			if (targets.IsNullOrEmpty())
			{
				return -1;
			}

			return UnityUtils.Choose(targets, rnd);
		}

		public IEnumerable<ItemModel> GetLevelUpItems()
		{
			// In an area whose setting marks an NPC battle, level-up items are dropped from the
			// cost. Otherwise the stored list is returned as is, and it is null if the data held
			// null.
			if (Session.current.areaSetting.npcBattle) { return Enumerable.Empty<ItemModel>(); }
			return m_levelUpItems;
		}

		public static BuildingParameterDef Get(BuildingDef building, int level)
		{
			// When the indexer returns null for this level, the building's last row is used
			// instead. For example, with rows only for levels 1 to 5, asking for level 8 gives the
			// level 5 row.
			var model = Indexer<LevelIndexer>().Get<BuildingParameterDef>(level, building);
			if (model == null)
			{
				model = GetLast(building);
			}

			return model;
		}
		public static BuildingParameterDef GetDefault(BuildingDef building)
		{
			return Indexer<LevelIndexer>().GetFirst<BuildingParameterDef>(building);
		}

		public static BuildingParameterDef GetLast(BuildingDef building)
		{
			return Indexer<LevelIndexer>().GetLast<BuildingParameterDef>(building);
		}

		/// <summary>
		/// Navigates relative to an existing row rather than from a building and a level; the
		/// extension methods below wrap it.
		/// </summary>
		public static BuildingParameterDef GetNext(BuildingParameterDef building)
		{
			return Indexer<LevelIndexer>().GetNext<BuildingParameterDef>(building);
		}
		public static BuildingParameterDef GetPrev(BuildingParameterDef building)
		{
			return Indexer<LevelIndexer>().GetPrev<BuildingParameterDef>(building);
		}

		public override void Validate()
		{
			var hasGenerateItem = this.HasGenerateItem() || this.HasProductItem();

			var cnt = 0;
			cnt += !this.HasGenerateItem() ? 0 : 1;
			cnt += !this.HasProductItem() ? 0 : 1;

			if (hasGenerateItem) {
			}

			if (m_maxCoin <= 0 && m_increaseTime > TimeSpan.Zero) {
			}

			if (m_needWater <= 0 && m_needElectricity > 0) {
			}

		}

	}
	internal static class BUildingParameterDefExtensions
	{
		public static BuildingParameterDef GetParam(this BuildingDef building, int level)
		{
			return BuildingParameterDef.Get(building, level);
		}
		public static BuildingParameterDef GetNext(this BuildingParameterDef parameter)
		{
			return BuildingParameterDef.GetNext(parameter);
		}

		public static BuildingParameterDef GetNextParameter(this BuildingParameterDef parameter)
		{
			// Prefers the next level of the same building. At the top level it follows the
			// promotion defined for this row to its toParam, and it returns null when neither
			// exists.
			var p = GetNext(parameter);
			if (p != null) { return p; }

			var promotion = BuildingPromotionDef.Get(parameter);
			return promotion == null ? null : promotion.toParam;
		}

		public static BuildingParameterDef GetPrev(this BuildingParameterDef parameter)
		{
			return BuildingParameterDef.GetPrev(parameter);
		}
	}
}
