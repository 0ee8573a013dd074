/*
 * Makes the center cursor flash by tweening its alpha from 1 to 0 and back, each half lasting
 * m_flashInterval.
 */
using UnityEngine;

/// <summary>
/// 植栽モードの円形メニュー制御クラス
/// </summary>
public class PlantPieMenu : MonoBehaviour
{
	/// <summary>中心点</summary>
	[SerializeField]
	protected tk2dSprite m_centerCursor;

	/// <summary>強調間隔</summary>
	[SerializeField]
	protected float m_flashInterval = 1.0f;

	protected void Start()
	{
		SetCursorAnimation();
	}

	/// <summary>
	/// カーソル強調アニメーションを設定
	/// </summary>
	private void SetCursorAnimation()
	{
		// The onupdate callback is sent to this object, so UpdateCursorAlpha must stay on this
		// component.
		iTween.ValueTo(m_centerCursor.gameObject, iTween.Hash(
		"from", 1,
		"to", 0,
		"time", m_flashInterval,
		"looptype", iTween.LoopType.pingPong,
		"onupdatetarget", gameObject,
		"onupdate", "UpdateCursorAlpha"));
	}

	/// <summary>
	/// アルファ値を更新
	/// </summary>
	protected void UpdateCursorAlpha(float value)
	{
		// RGB is forced to white every step, so any tint on the cursor sprite is replaced.
		m_centerCursor.color = new Color(1, 1, 1, value);
	}
}
