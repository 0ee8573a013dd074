/*
 * Builds, on Awake and also in the editor, a copy of the serialized mesh with every vertex pushed
 * back along z by depth, and assigns it to this object's MeshFilter. The copy takes the source's
 * triangles and UVs, and its bounds come from the source's x and y extents only, so they stay flat
 * at z = 0.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class MeshMask :  MonoBehaviour
{
	[SerializeField]
	private Mesh maskMesh;

	[SerializeField]
	private float depth = 0.0F;

	[SerializeField]
	private float boundSize;

	/// <summary>
	/// 頂点群から境界線矩形を作成
	/// </summary>
	private Bounds CalculateBounds(Vector3[] vertices)
	{
		// An empty vertex array yields a default Bounds with zero center and size.
		Bounds bounds = new Bounds();
		if(vertices.Length > 0)
		{
			// Extremes start at the opposite float limits so the first vertex replaces them; z is
			// ignored throughout.
			float max_x = Single.MinValue;
			float max_y = Single.MinValue;
			float min_x = Single.MaxValue;
			float min_y = Single.MaxValue;

			for(int i = 0;i < vertices.Length;i ++)
			{
				var v  = vertices[i];
				var x = v.x;
				var y = v.y;

				min_x = Mathf.Min(min_x,x);
				min_y = Mathf.Min(min_y,y);
				max_x = Mathf.Max(max_x,x);
				max_y = Mathf.Max(max_y,y);
			}

			bounds.SetMinMax(
				new Vector3(min_x,min_y,0),
				new Vector3(max_x,max_y,0));
		}
		return bounds;
	}

	private void SetMesh()
	{
		//元のメッシュからマスク用メッシュを生成
		var mask_mesh = new Mesh();
		// DontSave keeps the generated mesh out of the saved scene.
		mask_mesh.hideFlags = HideFlags.DontSave;

		// Negative offset: with depth 2 a vertex at z 0 ends up at z -2.
		Vector3 offset = new Vector3(0.0f,0.0f,-this.depth);

		mask_mesh.vertices = Array.ConvertAll(this.maskMesh.vertices, p => p + offset);
		mask_mesh.triangles = this.maskMesh.triangles;
		mask_mesh.uv = this.maskMesh.uv;
		mask_mesh.bounds = CalculateBounds(this.maskMesh.vertices);

		MeshFilter mf = GetComponent<MeshFilter>();

		if( mf !=  null)
		{
			// In edit mode the previous shared mesh is destroyed at once before replacing it; in
			// play mode it is left alone.
			if( ! Application.isPlaying )
			{
				DestroyImmediate(mf.sharedMesh);
			}
			mf.mesh = mask_mesh;
		}
	}


	void Awake ()
	{
		SetMesh();
	}
}
