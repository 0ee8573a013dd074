using UnityEngine;

namespace President.Assets
{
	/// <summary>
	/// The shape of a building's sprite (from the asset bundles): the prefab the sprite is built
	/// on, its strips, the mesh taps hit (baseMesh), its lowest point and where the balloons sit.
	/// </summary>
	public class BuildingBaseAsset : ScriptableObject
	{
		public Component prefab;
		public DevidedMesh[] devidedMeshes = new DevidedMesh[0];
		public Mesh baseMesh;
		public float MinY;
		public Vector3 balloonPosition;
	}
}
