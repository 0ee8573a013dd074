/*
 * Store entry contract giving a display name, a required level, an icon, web info URL and image,
 * and a price computed for a given UserModel.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	public interface IStoreItem
	{	
		string name { get; }
		LevelDef requiredLevel{ get; }
		SpriteRepresentation icon { get; }
		string webInfoUrl { get; }
		SpriteRepresentation webInfoImage { get; }

		PriceModel GetPrice(UserModel user);
	}
}
