/*
 * Drives a drag-to-spin selector. Reset clones the __objects prefabs, or takes a given list, and
 * parents them here. Reposition places each clone between slot transforms from SpinPosition and
 * parks items that fall off the wheel at InvisiablePosition. The scroll callbacks turn vertical
 * drag motion into m_speed. Each Update adds that speed to m_spinValue, turns whole units into
 * steps of m_spinIndex with a sound, stops at both ends and slows the speed after release. Once
 * motion is slow after a step, Receiver gets the selected index through SendMessage.
 */
#define LOG_ENABLED

using UnityEngine;
using President;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class Spinner : ScrollControl
{
	[SerializeField]
	GameObject Receiver;
	[SerializeField]
	string Method;

	[SerializeField]
	public Transform[] SpinPosition;
	[SerializeField]
	public Transform InvisiablePosition;

	[SerializeField]
	AnimationCurve SpinDamping;

	[SerializeField]
	float Damping = 0.01f;
	[SerializeField]
	float SpeedDamping = 0.9f;
	[SerializeField]
	float SpeedTruncate = 0.5f;
	[SerializeField]
	float SpeedScale = 0.02f;

	[SerializeField]
	float ScrollToSpeed = 30f;

	[SerializeField]
	List<GameObject> __objects = new List<GameObject>();
	List<GameObject> m_clone = new List<GameObject>();

	/// <summary>
	/// Item i sits at slot offset m_spinIndex + i, so the selected item is -m_spinIndex. The end
	/// clamps in Update keep this value between -(count-1) and 0.
	/// </summary>
	int m_spinIndex;
	int m_spinState;
	/// <summary>
	/// Fractional progress toward the next slot. Its sign picks which neighbouring slot Reposition
	/// blends toward.
	/// </summary>
	float m_spinValue;
	float m_speed;
	Vector3 m_lastScroll = Vector3.zero;
	float m_lastSpeed;
	bool m_isScrolling;
	bool m_changeValue = false;

	bool m_isScrollTo;
	int m_scrollToIndex;

	public void Awake()
	{
		Reset();
	}

	public override void ScrollTo(int index, bool immediate)
	{
		if(immediate) {
			m_spinValue = 0;
			// Indices are stored negated, so ScrollTo(2) means m_spinIndex == -2.
			m_spinIndex = m_scrollToIndex = -index;
			m_speed = 0;
			Reposition();
		} else {
			m_isScrollTo = true;
			m_scrollToIndex = -index;
		}
	}

	void SetScrollToSpeed()
	{
		if(m_isScrollTo) {
			if(m_isScrolling) {
				m_isScrollTo = false;
			}
			else if(m_spinIndex == m_scrollToIndex) {
				m_isScrollTo = false;
				m_speed = 0;
			}
			else {
				// Sets a speed that covers the whole remaining distance in the next Update.
				// Example: index 0, value 0, target -2, SpeedScale 0.02 gives -100, which lies
				// within the ±150 clamp at the default ScrollToSpeed.
				m_speed = Mathf.Clamp(((m_scrollToIndex - m_spinIndex) - m_spinValue) / SpeedScale, -ScrollToSpeed * 5, ScrollToSpeed * 5);
			}
		}
	}

	// Update is called once per frame
	public void Update()
	{
		SetScrollToSpeed();

		// SE発生
		m_spinValue += m_speed * SpeedScale;
		if(Mathf.Abs(m_spinValue) > 0) {
			bool move = false;
			// Hysteresis: the wheel steps at 0.3 in the direction of the last step and at 0.7 the
			// other way. Example: with state 1, a value of 0.35 steps to -0.65, and that value
			// stops the loop.
			while(m_spinState >= 0 && m_spinValue > 0.3f ||
			      m_spinState <= 0 && m_spinValue < -0.3f ||
			      Mathf.Abs(m_spinValue) > 0.7f) {
				float sign = Mathf.Sign(m_spinValue);
				m_spinState = (int)sign;
				m_spinIndex += (int)sign;
				m_spinValue -= sign;
				move = true;
			}
			// At either end the index is pinned and speed is zeroed. Because this branch wins over
			// the move branch, no sound plays there.
			if(m_spinIndex <= -m_clone.Count) {
				m_spinValue = -0.3f;
				m_spinIndex = -m_clone.Count + 1;
				m_speed = 0;
			}
			else if(m_spinIndex > 0) {
				m_spinValue = 0.3f;
				m_spinIndex = 0;
				m_speed = 0;
			}
			else if(move) {
				m_changeValue = true;
				// 移動
				Singleton<SoundManager>.Instance.PlaySE("050_e_build_move");
			}
		}

		Reposition();

		if(!m_isScrolling) {
			if(Mathf.Abs(m_speed) < SpeedTruncate) {
				// Below SpeedTruncate the value shrinks toward 0 by Damping each frame, which
				// settles the item onto its slot.
				m_spinValue = Mathf.Sign(m_spinValue) * (Mathf.Abs(m_spinValue) - Mathf.Min(Mathf.Abs(m_spinValue), Damping));
				m_speed = 0;
				if(Mathf.Abs(m_spinValue) < 0.3f) {
					m_spinState = 0;
				}
			} else {
				m_speed = Mathf.Clamp(m_speed * SpeedDamping, -20, 20);
			}
		}
		else {
			// While dragging, each new drag delta is averaged with the previous speed to smooth
			// jitter.
			m_speed = (m_lastSpeed + m_speed) / 2.0f;
			m_lastSpeed = m_speed;
		}

		if(!m_isScrolling && Mathf.Abs(m_speed) < 0.8f && m_changeValue && Receiver) {
			// Wraps into 0..count-1. Example: count 5, m_spinIndex -3 gives index 3.
			int index = -m_spinIndex % m_clone.Count;
			if(index < 0) index += m_clone.Count;
			Receiver.SendMessage(Method, index);
			m_changeValue = false;
		}
	}

	Transform GetItemTransform(int index)
	{
		// Non-negative offsets use the first half of SpinPosition, and negative ones count back
		// from the end. With 5 slots, 0→[0], 1→[1], -1→[4], -2→[3], and 2 or -3 →
		// InvisiablePosition.
		int hlen = SpinPosition.Length / 2;
		if(0 <= index && index < hlen) {
			return SpinPosition[index];
		}
		else if(-hlen <= index && index < 0) {
			return SpinPosition[SpinPosition.Length + index];
		}
		return InvisiablePosition;
	}

	void Reposition()
	{
		for(int i = 0; i < m_clone.Count; i++) {
			int spinIndex = m_spinIndex + i;
			Transform current = GetItemTransform(spinIndex);
			int nextIndex = spinIndex + (int)Mathf.Sign(m_spinValue);
			Transform next = GetItemTransform(nextIndex);
			float spinValue = SpinDamping.Evaluate(Mathf.Abs(m_spinValue));

			var go = m_clone[i];
			if(go == null) {
				continue;
			}

			// An item is blended only when both its slot and the neighbour slot are visible.
			// Otherwise it snaps to the hidden position.
			if(next != InvisiablePosition && current != InvisiablePosition) {
				go.transform.UpdatePosition(Vector3.Lerp(current.position, next.position, spinValue));
				go.transform.UpdateLocalScale(Vector3.Lerp(current.localScale, next.localScale, spinValue));
			}
			else {
				go.transform.UpdatePosition(InvisiablePosition.position);
				go.transform.UpdateLocalScale(InvisiablePosition.localScale);
			}
		}
	}

	public void Clear()
	{

	}

	public void Reset()
	{
		var objects = new List<GameObject>();
		foreach(var go in __objects) {
			objects.Add(Instantiate(go) as GameObject);
		}

		Reset(objects);
	}

	public void Reset(List<GameObject> objects)
	{
		// Destroys the previous clones before taking ownership of the new list. Each item starts
		// at slot i, as if m_spinIndex were 0.
		foreach(var go in m_clone) {
			Destroy(go);
		}
		m_clone.Clear();

		for(int i = 0; i < objects.Count; ++i) {
			var go = objects[i];
			var t = GetItemTransform(i);

			go.transform.position = t.position;
			go.transform.localScale = t.localScale;
			go.transform.parent = transform;
			m_clone.Add(go);
		}
	}

	public override void OnScrollStart(Vector2 beginPosition)
	{
		m_lastScroll = President.SingletonBehaviour<DisplayManager>.Instance.UICamera.ScreenToWorldPoint(beginPosition);
		m_isScrolling = true;
	}

	public override void OnScrolling(Vector2 beginPosition, Vector2 position)
	{
		var wpos = President.SingletonBehaviour<DisplayManager>.Instance.UICamera.ScreenToWorldPoint(position);

		// 最初はXだったが、DPの仕様から判断してYに変更した
		m_speed = m_lastScroll.y - wpos.y;
		m_lastScroll = wpos;
	}

	public override void OnScrollFinish(Vector2 beginPosition, Vector2 position)
	{
		m_isScrolling = false;
	}

	public GameObject GetItem(int index)
	{
		if(0 <= index && index < m_clone.Count) {
			return m_clone[index];
		}
		return null;
	}
}
