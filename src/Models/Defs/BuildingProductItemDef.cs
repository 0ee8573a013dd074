/*
 * Describes one production recipe for a building parameter: the item it makes, how long it takes,
 * how many come out, the materials it needs and a sound. Deserialize fills each field from a keyed
 * node tree by pushing a key, reading the current node and popping back. price turns the material
 * list into a PriceModel. The static Get and the extension methods look up recipes through
 * BuildingParameterIndexer. GetAmountOfChangeProductItemRate adds the supporters' effects to a
 * base rate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.President.Models;
using Assets.President.Models.Skills.Passive;

namespace President.Models.Defs
{
	/// <summary>
	/// 選択して生産を開始する資産 
	/// </summary>
	[StaticSerializable,Describe("選択して生産を開始する資産アイテム")]
	public class BuildingProductItemDef : Def<BuildingProductItemDef> , IStaticSerializable , IBelongsToBuildingParameter , IHasPrice
	{
		[SerializableField("buildingParamId","建物ID")] protected Def<BuildingParameterDef>.Ref m_building;
		[SerializableField("itemId","生産するアイテム")] protected Def<ItemDef>.Ref m_item;
		[SerializableField("time","生産にかかる時間")] protected ScalableTimeSpan m_time;
		[SerializableField("productCount","生産される個数")] protected XorInt m_count;
		[Optional,SerializableField("needItems","作成するのに必要な素材数")] protected List<NeedItemModel> m_needItems = new List<NeedItemModel>();
		[TemporaryOptional,SerializableField("soundName")] protected TranslateModel m_soundName;

		/// <summary>
		/// These keys repeat the names in the SerializableField attributes, so a renamed key must
		/// change in both places; "id" and "v" fill the inherited m_id and m_compatibleVersion.
		/// </summary>
		private static DicKey __m_building = new DicKey("buildingParamId");
		private static DicKey __m_item = new DicKey("itemId");
		private static DicKey __m_time = new DicKey("time");
		private static DicKey __m_count = new DicKey("productCount");
		private static DicKey __m_needItems = new DicKey("needItems");
		private static DicKey __m_soundName = new DicKey("soundName");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");

		BuildingParameterDef IBelongsToBuildingParameter.buildingParam
		{
			get { return building; }
		}

		void IStaticSerializable.Deserialize( SerializationContext ctx , IDeserializationRoot dic )
		{
			// Every Push is paired with a Pop so the cursor is back on the definition node before
			// the next key is read; a missing or null building id stores null.
			var node = dic.Push( __m_building );
			m_building = node != null && !node.isNull ? new Def<BuildingParameterDef>.Ref( new XorInt( Convert.ToInt32( node.intValue ) , ctx ) ) : null;
			dic.Pop();

			node = dic.Push( __m_item );
			m_item = node != null && !node.isNull ? new Def<ItemDef>.Ref( new XorInt( Convert.ToInt32( node.intValue ) , ctx ) ) : null;
			dic.Pop();

			// time, count and id are read with Push rather than TryPush, so unlike needItems,
			// soundName and v they are not treated as optional.
			m_time = (ScalableTimeSpan) ObjSerializer.DeserializeIObjSerializable( ctx , typeof(ScalableTimeSpan) , dic.Push( __m_time ) );
			dic.Pop();

			m_count = new XorInt( dic.Push( __m_count ).intValue , ctx );
			dic.Pop();

			// When the key is absent, the empty list from the field initializer is kept; an
			// explicit null value stores null instead.
			if ( dic.TryPush( __m_needItems ) )
			{
				if ( dic.isNull )
				{
					m_needItems = null;
				}
				else
				{
					var length = dic.listCount;
					m_needItems = new List<NeedItemModel>( length );
					for ( var i = 0 ; i < length ; ++i )
					{
						// Push(i) moves to the i-th list element, so DeserializeImpl reads that
						// element as the current node.
						dic.Push( i );
						m_needItems.Add( (NeedItemModel) ObjSerializer.DeserializeImpl( ctx , typeof(NeedItemModel) , dic ) );
						dic.Pop();
					}
				}
				dic.Pop();
			}

			if ( dic.TryPush( __m_soundName ) )
			{
				m_soundName = (TranslateModel) ObjSerializer.DeserializeIObjSerializable( ctx , typeof(TranslateModel) , dic );
				dic.Pop();
			}

			m_id = new XorInt( dic.Push( __m_id ).intValue , ctx );
			dic.Pop();

			// When "v" is absent, m_compatibleVersion keeps whatever value it already had.
			if ( dic.TryPush( __m_compatibleVersion ) )
			{
				m_compatibleVersion = new XorInt( dic.intValue , ctx );
				dic.Pop();
			}
		}

		public BuildingParameterDef building { get { return m_building.Value; } }
		public ItemDef item { get { return m_item.Value; } }
		public ScalableTimeSpan time { get { return m_time; } }
		public XorInt count { get { return m_count; } }
		public List<NeedItemModel> needItems { get { return m_needItems; } }
		/// <summary>
		/// このアイテムの作成に必要な費用
		/// </summary>
		public PriceModel price
		{
			get
			{ 
				// Each material id is resolved to its ItemDef and paired with its count, so
				// materials {id 5, count 3} and {id 7, count 1} become two ItemModels.
				var item = from i in needItems select new ItemModel( Def<ItemDef>.Get( i.id ) , i.count ); 
				// The three numeric amounts are zero, so the price of a recipe is made up of its
				// materials only.
				return new PriceModel(0, 0, 0, item.ToList());
			}
		}

		public string soundName { get { return (string)m_soundName; } }

        /// <summary>
        /// 定義の検証
        /// </summary>
        public override void Validate()
        {
        }

        /// <summary>
        /// Returns the recipes that BuildingParameterIndexer has filed under the given parameter.
        /// </summary>
        public static IEnumerable<BuildingProductItemDef> Get( BuildingParameterDef building )
        {
            return Indexer<BuildingParameterIndexer>().Get<BuildingProductItemDef>( building );
        }
    }

	/// <summary>
	/// アイテム作成に必要な素材情報
	/// </summary>
	public class NeedItemModel
	{
		/// <summary>
		/// アイテム情報
		/// </summary>
		[SerializableField( "itemId", "アイテムID" )] protected XorInt m_itemId;
		/// <summary>
		/// アイテムの必要数
		/// </summary>
		[SerializableField("count","必要数")] protected XorInt m_count;

		public int id { get { return (int)m_itemId;} }
		public int count { get { return (int)m_count; } }
	}

	public static class BuildingProductItemExtension
	{
		/// <summary>
		/// Uses the building's current parameter only.
		/// </summary>
		public static IEnumerable<BuildingProductItemDef> GetProductItems( this IHasBuildingParameter building )
		{
			return BuildingProductItemDef.Get( building.buildingParam );
		}

		public static IEnumerable<BuildingProductItemDef> GetAllProductItems( this IHasBuildingParameter building )
		{
            // Follows the first promotion of each building to the end of the chain and uses that
            // building's lastParam, so this lists the recipes of the final stage rather than the
            // current one.
            var param = BuildingPromotionDef.GetLastPromoteBuilding( building.buildingParam.building ).lastParam;
            return BuildingProductItemDef.Get(param);
		}

		public static bool HasProductItem( this IHasBuildingParameter building )
		{
			return GetProductItems( building ).Any();
		}

		/// <summary>
		/// Adds the first out value of every supporter to a base of 100 and ignores the second:
		/// supporters giving 10 and 15 yield 125, and no supporters yield 100.
		/// </summary>
		public static int GetAmountOfChangeProductItemRate( this BuildingModel building )
		{
		    var sum = 0;
		    foreach ( var b in building.supporters )
		    {
		        int a;
		        int d;
		        b.GetIncreaseProductEffectedValue( building , out a , out d);
		        sum += a;
			}
			return sum + 100;
		}
	}
}
