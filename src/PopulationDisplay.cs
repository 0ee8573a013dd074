/*
 * Shows a population change: zero and negative values print as they are, positive ones get a "+".
 * Each frame the serialized m_alpha is copied to both the text and the sprite.
 */
using UnityEngine;


/// <summary>
/// 人口増減表示
/// </summary>
public class PopulationDisplay : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh	m_mesh;

	[SerializeField]
	private tk2dSprite		m_sprite;

	/// <summary>
	/// Starting at 0 keeps both parts transparent until m_alpha is raised.
	/// </summary>
	[SerializeField]
	protected float			m_alpha = 0.0f;
	
	// インスタンス化直後に呼ばれる関数
	public void Setup( long value )
	{
		// テキスト設定
		m_mesh.text = value<=0 ? value.ToString() : "+" + value.ToString();
		// アニメ再生
		GetComponent<Animator>().Play( "PopulationDisplay" );
	}
	
	// フレーム毎に呼ばれる関数
	void Update()
	{
		// メッシュに透過度を同期設定
		Color c = m_mesh.color;
		// Only alpha changes; the mesh keeps its own RGB.
		c.a = m_alpha;
		m_mesh.color = c;
		// スプライトに透過度を同期設定
		c = m_sprite.color;
		c.a = m_alpha;
		m_sprite.color = c;
	}
}
