/*
 * StoreItem is an abstract base that keeps a name, price and icon given at construction, plus
 * settable web info fields. On it, requiredLevel always returns null and priority always returns
 * 0. BuildingStoreItem takes its name and icon from a BuildingDef, keeps only the definition's
 * reference and resolves it again on each read of building.
 */
using System.Collections.Generic;
using UnityEngine;

using Packet = System.Collections.Generic.Dictionary<string, object>;
using President.Models.Defs;

namespace  President.Models
{
	public abstract class StoreItem : IStoreItem
	{
		public StoreItem(string name, PriceModel price, SpriteRepresentation icon)
		{
			this.name = name;
			this.price = price;
			this.icon = icon;
		}

		public LevelDef requiredLevel {get {return null;}}
		public int priority {get {return 0;}}
		public string name {get; set;}
		public PriceModel price {get; set;}
		public SpriteRepresentation icon {get; set;}
		public string webInfoUrl {get; set;}
		public SpriteRepresentation webInfoImage {get; set;}

		/// <summary>
		/// Returns null for every user; the price given at construction is read through the price
		/// property instead.
		/// </summary>
		public PriceModel GetPrice(UserModel user){
			return null;
		}
	}

	public class BuildingStoreItem : StoreItem, IStoreItem, IBuildingStoreItem
	{
		private Def<BuildingDef>.Ref m_building;
		/// <summary>
		/// The name and icon are read from building before the body runs, so a null building throws
		/// at this call.
		/// </summary>
		public BuildingStoreItem(BuildingDef building, PriceModel price) : base(building.name, price, building.icon)
		{
			m_building = building.Reference;
		}

		public BuildingDef building
		{
			get { return m_building.Value; }
		}
	}
}
