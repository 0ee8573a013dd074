using UnityEngine;

namespace President.Assets
{
	/// <summary>
	/// The picture of a building's sprite (from the asset bundles): its texture and the material
	/// it is drawn with when it is not packed.
	/// </summary>
	public class BuildingMaterialAsset : ScriptableObject
	{
		public Texture2D texture;
		public Material material;
	}
}
