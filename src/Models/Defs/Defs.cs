/*
 * Defines VisitorDef, a definition record holding a translated name, a model path and a
 * color-variation count, and DeliveryItemModel, an item-and-count pair that prices itself as a
 * single item exchange. Both deserialize by pushing each field's key onto the deserialization
 * root, reading the value and popping again. Every Push must be matched by a Pop so the root stays
 * positioned for the next field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President;
using President.Models.Defs;
namespace President.Models.Defs
{
	[StaticSerializable]
	public class VisitorDef:Def<VisitorDef>,IStaticSerializable
	{
		[SerializableField("name", "UIに表示する名前")]
		protected TranslateModel  m_name;

		[SerializableField("modelPath", "アセットバンドルのモデルパス")]
		protected TranslateModel  m_modelPath;
		[SerializableField("variationNum", "カラーバリエーション数")]
		protected XorInt  m_variationNum;


		//テクスチャは、IDから文字列でパスを作ることにする
		public static string  texPath(int index)
		{
			// The index is padded to two digits, so 3 gives "03_chara" and 12 gives "12_chara";
			// 123 keeps all three digits as "123_chara".
			return (index.ToString("D2") + "_chara");
		}
		public static string  iconPath(int index)
		{
			// Uses the same two-digit padding as texPath, so 7 gives "07_icon".
			return (index.ToString("D2") + "_icon");
		} //アセットバンドルインポートの都合上拡張子を付けない方針とする
		
		public static int MaxVariationNum()
		{
			var models = GetAll();
			// Enumerable.Max throws InvalidOperationException on an empty sequence, so this fails
			// if GetAll returns no definitions.
			return models.Select(v => v.variationNum).Max();
		}

		public TranslateModel  name => m_name;

		public string  modelPath
		{
			get{
				return (string)m_modelPath;
			}}

		public int  variationNum
		{
			get{
				return (int)m_variationNum;
			}}

		
		/// <summary>
		/// The key strings match the SerializableField names above; "v" is the key for the
		/// compatible version.
		/// </summary>
		protected static DicKey __m_name=new DicKey("name");
		protected static DicKey __m_modelPath=new DicKey("modelPath");
		protected static DicKey __m_variationNum=new DicKey("variationNum");
		protected static DicKey __m_id=new DicKey("id");
		protected static DicKey __m_compatibleVersion = new DicKey("v");
		
		void IStaticSerializable.Deserialize(SerializationContext ctx,IDeserializationRoot dic)
		{
			//name
			{
				var __dic=dic.Push(__m_name);
				m_name=(TranslateModel )ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __dic);
				dic.Pop();
			}
			//modelPath
			{
				var __dic=dic.Push(__m_modelPath);
				m_modelPath=(TranslateModel )ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __dic);
				dic.Pop();
			}
			//variationNum
			{
				var __dic=dic.Push(__m_variationNum);
				m_variationNum=new XorInt(__dic.intValue,ctx);
				dic.Pop();
			}
			//id
			{
				var __dic=dic.Push(__m_id);
				m_id=new XorInt(__dic.intValue,ctx);
				dic.Pop();
			}
			// バージョンは存在しなければ1
			if (dic.TryPush(__m_compatibleVersion)) {
				var __dic = dic;
				m_compatibleVersion=new XorInt(__dic.intValue,ctx);
				dic.Pop();
			}
		}
	}
	
	[StaticSerializable]
	[Describe("納品")]
	public class DeliveryItemModel : IStaticSerializable, IHasPrice
	{
		[SerializableField("itemId")]
		private Def<ItemDef>.Ref m_item;
        
		[SerializableField("count")]
		private XorInt m_count;

		public DeliveryItemModel()
		{
		}

		public DeliveryItemModel(int itemId, int count)
		{
			// The item definition is looked up at construction, and the int count converts
			// implicitly to XorInt.
			m_item = Def<ItemDef>.Get(itemId).Reference;
			m_count = count;
		}

		public PriceModel price
		{
			get
			{
				// Only the item list carries cost here: the three numeric amounts are zero and the
				// list holds the single entry from ExchangePrice.
				return new PriceModel(0, 0, 0, new List<ItemModel>(ExchangePrice()));
			}
		}

		public ItemDef item
		{
			get
			{
				return m_item.Value;
			}
		}

		public int count
		{
			get
			{
				return m_count;
			}

			set
			{
				m_count = value;
			}
		}

		private IEnumerable<ItemModel> ExchangePrice()
		{
			yield return new ItemModel(item, count);
		}
		
		protected static DicKey __m_item=new DicKey("itemId");
		protected static DicKey __m_count=new DicKey("count");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			//item
			{
				var __dic = dic.Push(__m_item);
				// A missing or null itemId leaves m_item null instead of failing, but Pop still
				// runs to keep the root balanced.
				m_item = __dic != null && !__dic.isNull ? new Def<ItemDef>.Ref(new XorInt(Convert.ToInt32(__dic.intValue),ctx)) : null;
				dic.Pop();
			}            
			//count
			{
				var __dic = dic.Push(__m_count);
				m_count = new XorInt(__dic.intValue,ctx);
				dic.Pop();
			}
		}
	}
}
