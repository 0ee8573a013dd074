/*
 * Builds and reuses a single four-vertex mesh that outlines an isometric area of m_size cells, and
 * gives it to the MeshFilter and any MeshCollider. SetSize rebuilds the geometry only when the
 * size changes. SetColor writes one vertex colour to all four corners, and SetBlink ping-pongs its
 * alpha through valueupdate.
 */
#pragma warning disable 0219
#pragma warning disable 0414

using UnityEngine;

//see also: http://wiki.unity3d.com/index.php?title=ProceduralPrefabs
public class FieldMeshCreater : MonoBehaviour
{
	private Mesh m_mesh;
    private Vector2 m_size ;

	//座標値をテーブルからではなく、配置する際の配置順から算出されるように調整
    public static float OFFSET_X = 50.0f;
	public static float OFFSET_Y = 25.0f;
	
    /// <summary>
    /// These arrays and the single Mesh are filled again on each rebuild instead of being
    /// reallocated.
    /// </summary>
    Vector3[] newVertices = new Vector3[4];
	Vector2[] newUV = new Vector2[4];
	int[] newTriangles = new int[6];
	Color32[] colors = new Color32[4];

	public void SetSize(Vector2 size)
	{
		//シングルトンじゃないと生成と削除が盛大に行われてアンドロイドで落ちる
		if(m_mesh == null) {
			 m_mesh = new Mesh();
		}
		// m_size starts at zero, so the first call with any non-zero size builds the mesh.
		if(m_size != size)
		{
			m_size = size;
			SetMesh();
		}
	}
	
	public void SetColor(Color color)
	{	
		if(m_mesh == null)
		{
			m_mesh = new Mesh();
		}
		
		for(int i = 0; i < colors.Length; ++i)
		{
			colors[i] = color;
		}
		m_mesh.colors32 = colors;
	}
	
	public void SetBlink(float time)
	{
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.8,
                                              "to", 0.3,
                                              "onupdate", "valueupdate",
                                              "time", time,
                                              "looptype", iTween.LoopType.pingPong));
	}
	
	void valueupdate(float value)
	{
		// iTween calls this by its name on every step. It reads the current first vertex colour,
		// so colours have to be set before blinking; the Color32 channels convert to 0 to 1
		// floats, so alpha takes the 0.8 to 0.3 value directly.
		Color col = m_mesh.colors32[0];
		col.a = value;
		SetColor(col);
	}


	public void SetVisible(bool visible)
	{
		renderer.enabled = visible;
	}

    //このメッシュがモデリング(生成、頂点の計算)される
	void SetMesh()
	{
        // For size (2,1) the corners are (-50,0), (0,-25), (100,25) and (50,50): one diamond step
        // is 50 across and 25 up per cell.
        newVertices[0] = new Vector3(-OFFSET_X, 0, 0);
        newVertices[1] = new Vector3((m_size.y - 1) * OFFSET_X, -m_size.y * OFFSET_Y, 0);
        newVertices[2] = new Vector3((m_size.x + m_size.y - 1) * OFFSET_X, (m_size.x- m_size.y) * OFFSET_Y, 0);
        newVertices[3] = new Vector3((m_size.x - 1) * OFFSET_X, m_size.x * OFFSET_Y, 0);

        newUV[0] = new Vector2(0.0f, 0.0f);
        newUV[1] = new Vector2(0.0f, 1.0f);
        newUV[2] = new Vector2(1.0f, 1.0f);
        newUV[3] = new Vector2(1.0f, 0.0f);
       

        //三角形の左回りの向き高ければ表示、低ければ非表示になる仕組みを利用して
        //片面表示を作成することもあるので、上手く利用可能かも知れない（未検証）
        newTriangles[0] = 2; newTriangles[1] = 1; newTriangles[2] = 0;
        newTriangles[3] = 0; newTriangles[4] = 3; newTriangles[5] = 2;

		//メッシュの変数などの初期化はここ
        m_mesh.vertices = newVertices;
        m_mesh.uv = newUV;
        m_mesh.triangles = newTriangles;
        m_mesh.RecalculateNormals();
        m_mesh.RecalculateBounds();
        //変更を適応、一部省略かも知れませんが
        GetComponent<MeshFilter>().sharedMesh = m_mesh;
        GetComponent<MeshFilter>().sharedMesh.name = "myMesh";
		MeshCollider coll = GetComponent<MeshCollider>();
		if(coll != null) {
			// Clearing first makes the collider take up the new geometry even though the Mesh
			// object is the same one.
			coll.sharedMesh = null;
			coll.sharedMesh = m_mesh;
		}
        
	}

	public void SetMaterial(Material mat)
	{
		renderer.material = mat;
	}
}
