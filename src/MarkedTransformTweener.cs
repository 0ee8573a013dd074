using UnityEngine;
using President;
using President.Tweening;

/// <summary>
/// トランスフォーム・マーカーによって指示された場所に移動するトゥイーナです。
/// </summary>
public class MarkedTransformTweener : Tweener
{
	[SerializeField]
	private string m_tag;

	private Vector3 m_initialPosition = Vector3.zero;
	private Vector3 m_targetPosition = Vector3.zero;

	/// <summary>
	/// Start and target are captured in world space when play starts, so later marker moves are not
	/// followed. The marker is looked up under the configured tag.
	/// </summary>
	protected override void OnStartPlay()
	{
		var marker = President.TransformMarker.Retrieve(m_tag);
		m_initialPosition = transform.position;
		m_targetPosition = marker.transform.position;
	}

	protected override void Apply(float val01)
	{
		// Linear blend: a val01 of 0.25 puts the object a quarter of the way to the target.
		Vector3 pos = m_initialPosition * (1.0f - val01) + m_targetPosition * val01;
		transform.position = pos;
	}
}
