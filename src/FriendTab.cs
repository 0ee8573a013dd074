/*
 * A friend tab that, on each enable, slides its child sprite from 100 units to the right back to
 * its origin in 0.2 seconds. SetModel seats an object at the model root with unit scale.
 */
using UnityEngine;

public class FriendTab : MonoBehaviour {
	
	[SerializeField]
	private Transform m_modelRoot;

	private void SetModel(GameObject v)
	{
		v.transform.parent = m_modelRoot;
		v.transform.localScale = Vector3.one;
		v.transform.localPosition = Vector3.zero;
	}

	private void OnEnable()
	{
		tk2dBaseSprite renderer = GetComponentInChildren<tk2dBaseSprite>();
		renderer.transform.localPosition = new Vector3(100f,0f,0f);
		iTween.MoveTo (renderer.gameObject, iTween.Hash ("position", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
	}
}
