using UnityEngine;

/// <summary>
/// 建物の情報Popup UIのコンテンツを示す
/// </summary>
public class BuildingInfoContent : MonoBehaviour {

	/// <summary>
	/// 表示する時に使用するキー
	/// </summary>
	[SerializeField]
	protected string m_tag;
	/// <summary>
	/// コンテンツのサイズ
	/// </summary>
	[SerializeField]
	protected Vector2 m_size = new Vector2(300, 100);

	/// <summary>
	/// コンテンツのサイズ
	/// </summary>
	public Vector2 size { get { return m_size; } }

	/// <summary>
	/// 表示する時に使用するキー
	/// </summary>
	public string tag { get { return m_tag; } }

	/// <summary>
	/// Draws the size in local space in the editor, the same space Set uses to lay contents out.
	/// </summary>
	protected void OnDrawGizmos()
	{
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawWireCube(Vector3.zero, m_size);
	}
}
