/*
 * Static metadata for a mining site, filled by field-wise deserialization and bound to one
 * building. It exposes the items that can be mined, the fever effect asset and the settings for
 * the depth display. Depth lookups are handed to MiningLevelDef, which uses this def to pick the
 * matching stage.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models.Defs
{
	///発掘所の機能メタデータ
	///
	///Mineralクラスである必要性が不明。
	///発掘所で扱う情報が扱われている。
	///
	///Buildingと一対一の関係
	///
	[StaticSerializable]
	public class MiningDef : Def<MiningDef>,IStaticSerializable,IBelongsToBuilding
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			// Populates each [SerializableField] member from the deserialized dictionary by its
			// key.
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		/// 設置された時に有効となる建物ID
		[SerializableField("buildingId")]
		protected Def<BuildingDef>.Ref m_buildingId;

		///発掘所で発掘することができるアイテム
		/// 建物IDがSpecilistOfficeとなっていても、色々出てくるのはこのため
		[SerializableField("miningItems")]
		protected List<Def<ItemDef>.Ref> m_miningItems;

		/// FeverEffect時に演出するエフェクト
		[SerializableField("feverEffectFileName")]
		protected TranslateModel m_feverEffectFileName;

		/// [Optional] 行動時に表示するテキスト
		[SerializableField("actionText"), Optional]
		protected string m_actionText;

		/// [Optional] 掘った深さを表現するために、深度とともに表示する文字列のフォーマット
		[SerializableField("depthInfoFormat"), Optional]
		protected string m_depthInfoFormat = "{0}m/{1}m";

		/// [Optional] 掘った深さを表現する文字列の前に表示する画像
		[SerializableField("depthImage"), Optional]
		protected string m_depthImage = "CB_UI_Text_CurrentDepth01_A_001";

		/// <see cref="MiningDef.m_buildingId"/>
		public BuildingDef building { get { return m_buildingId.Value; } }

		/// <see cref="MiningDef.m_miningItems"/>
		public List<ItemDef> miningItems { get { return m_miningItems.Select(x => x.Value).ToList(); } }

		/// <see cref="MiningDef.m_feverEffectFileName"/>
		public AssetLocation feverEffectAsset
		{
			// The stored effect name is looked up as a prefab inside the Effects bundle.
			get { return AssetLocation.PrefabBundle("Effects", m_feverEffectFileName); }
		}

		/// <see cref="MiningDef.m_actionText"/>
		public string actionText { get { return m_actionText; } }

		/// <see cref="MiningDef.m_depthInfoFormat"/>
		public string depthInfoFormat { get { return m_depthInfoFormat; } }

		/// <see cref="MiningDef.m_depthImage"/>
		public SpriteRepresentation depthImage { get { return string.IsNullOrEmpty(m_depthImage) ? null : SpriteRepresentation.Common(m_depthImage); } }

		/// buildingから発掘メタデータを取得する
		/// 発掘所以外を指定された場合、nullを返す。
		public static MiningDef Get(BuildingDef building)
		{
			// Asks the building indexer for the MiningDef entries attached to this building and
			// takes the first one. FirstOrDefault gives null when the indexer returns no entries,
			// which is how non-mining buildings yield null.
			return Indexer<BuildingIndexer>().Get<MiningDef>(building).FirstOrDefault();
		}

		/// 深度から発掘現場の必要な情報を取得する
		public MiningLevelDef GetLevel(int depth)
		{
			// Depth-to-stage resolution lives in MiningLevelDef, which receives this def together
			// with the depth.
			return MiningLevelDef.GetByDepth(this, depth);
		}
	}
}
