/*
 * Defines one building remodel. It is filled field by field from data and links to the buildings
 * it applies to. It holds the people needed to unlock it, its difficulty, price and development
 * time, an optional prerequisite remodel, and how far the effect area grows on completion. Lookups
 * by building go through the buildings indexer rather than a scan of all definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models.Defs
{
	[StaticSerializable]
	public class BuildingRemodelDef : Def<BuildingRemodelDef>, IStaticSerializable, IBelongsToBuildings
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		[SerializableField("buildingIds")]	protected List<Def<BuildingDef>.Ref> m_buildingIds;
		[SerializableField("name")]			protected TranslateModel		 m_name;
		[SerializableField("iconName")]		protected TranslateModel		 m_iconName;
		[SerializableField("requiredPeople", "解放必要TotalPeople")]		protected XorInt			 				 m_requiredPeople;
		[SerializableField("difficulty", "難易度")]							protected XorInt			 				 m_difficulty;
		[SerializableField("price", "開発コスト")]							protected PriceModel						 m_price;
		[SerializableField("developmentTime", "開発必要時間")]				protected TimeSpan							 m_developmentTime;
		/// <summary>
		/// Optional fields, so when the data omits x or y the growth on that axis stays zero.
		/// </summary>
		[Optional][SerializableField("x", "完了時に広がる効果範囲X")]			private   XorInt							 m_addX = new XorInt(0);
		[SerializableField("y", "完了時に広がる効果範囲X")][Optional]		private   XorInt							 m_addY = new XorInt(0);
		[Optional][SerializableField("prefixId", "必要な開発済みId")]		protected Def<BuildingRemodelDef>.Ref		 m_prefixId;

		/// <summary>
		/// Resolves every reference on each access into a new list, so callers may change the
		/// result without touching the definition.
		/// </summary>
		public List<BuildingDef> buildings => m_buildingIds.Select(x => x.Value).ToList();
		public string name => m_name;
		public SpriteRepresentation icon => SpriteRepresentation.Specialist(m_iconName);
		public int requiredPeople => m_requiredPeople;
		public int difficulty => m_difficulty;
		public PriceModel price => m_price;
		public TimeSpan developmentTime => m_developmentTime;
		/// <summary>
		/// Yields null when no prerequisite id was loaded; otherwise the reference is resolved
		/// through SafeValue.
		/// </summary>
		public BuildingRemodelDef prefix => m_prefixId == null ? null : m_prefixId.SafeValue;
		public int addX => m_addX.value;
		public int addY => m_addY.value;
		/// <summary>
		/// Packs both growth values into one vector, for example x 2 and y 1 give (2, 1).
		/// </summary>
		public Vector2 appendEffectArea => new Vector2(this.addX, this.addY);

		public static IEnumerable<BuildingRemodelDef> Get(BuildingDef building)
		{
			return Indexer<BuildingsIndexer>().Get<BuildingRemodelDef>(building);
		}

		public override void Validate()
		{
			foreach(var building in buildings)
			{
			}
		}
	}
}
