using UnityEngine;

public static class MeshColliderExtensions
{
	/// <summary>
	/// Gives the collider a new mesh. The collider only rebuilds its shape when sharedMesh
	/// changes, so it is cleared first; that way a mesh edited in place is picked up as well.
	/// </summary>
	public static void UpdateSharedMesh(this MeshCollider collider, Mesh mesh)
	{
		collider.sharedMesh = null;
		collider.sharedMesh = mesh;
	}
}
