/*
 * A binder for a play log. SetInitialLogs reads the bound "messages" list, and Refresh appends
 * each "newMessages" list, with one scroller element per message and the oldest trimmed beyond
 * MAX_LOG_MESSAGE. Open and Close slide the button between 0 and the open height. The opened flag
 * enables the scroller's collider, which is resized when each slide completes. m_logs keeps the
 * elements in insertion order so trimming always removes the oldest.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using President;
using President.Binders;
using President.Tweening;
using President.Models;
using President.ViewModels;

public class MultiPlayLogWindowBinder : Binder
{
	const int			MAX_LOG_MESSAGE = 100;
	
	[SerializeField]
	private Button m_button;
	[SerializeField]
	private Scroller m_scroller;
	[SerializeField]
	private GameObject m_elementPrefab;
	[SerializeField]
	private float m_opendWindowHeight = 302;
	[SerializeField]
	private float m_logElementHeight;
	[SerializeField]
	private int m_defaultVisibleLogCount;

	private bool m_opened = false;
	/// <summary>
	/// Setting opened also toggles the scroller collider, so the scroller receives input only while
	/// open.
	/// </summary>
	bool opened {
		get
		{
			return m_opened;
		}
		set
		{
			m_opened = value;
			UpdateScroller();
			UpdateKnob();
		}
	}

	private bool m_tapTweening = false;
	private float m_prevOpenRatio = 0;
	private float m_openRatio;
	private TweeningContext<float> m_tweening;
	private int m_notificationCount = 0;
	private Queue<TweeningContext<float>> m_notifyTweenings = new Queue<TweeningContext<float>> ();
	private Queue<GameObject> m_logs = new Queue<GameObject> ();
	private Logger logger = new Logger ("multi.playlog");

	private TweeningContext<float> m_scrollTweeningContext;

	void UpdateScroller ()
	{
		m_scroller.GetComponent<BoxCollider> ().enabled = m_opened;
	}

	void UpdateKnob ()
	{
	}

	#region implemented abstract members of Binder

	protected override void AwakeImpl ()
	{
	}

	private void OnKnobTap ()
	{
		m_tapTweening = true;
		ResetNotification ();
		if (opened) {
			Close ();
		} else {
			Open ();
		}
	}

	private void ResizeScrollerCollider ()
	{
		var collider = m_scroller.GetComponent <BoxCollider> ();
		var size = collider.size;
		// Closed gives a height of 0. Open gives the window height plus one element, capped at the
		// content size: 302 + 40 = 342 against content of 200 gives 200.
		size.y = m_opened ? (m_opendWindowHeight + m_logElementHeight) : 0;
		size.y = Mathf.Min (size.y, m_scroller.ContentSize, size.y);
		collider.size = size;
		var center = collider.center;
		// The centre is half the height minus one element, so the box reaches one element below
		// the origin and the rest lies above it.
		center.y = 0.5f * size.y - m_logElementHeight;
		collider.center = center;
		m_scroller.ResetSize ();
	}

	private void Open ()
	{
		// A running slide is stopped first so that a quick second tap does not leave two tweens
		// fighting over the button.
		if (m_tweening != null) {
			m_tweening.Stop ();
		}
		m_tweening = TweenExtensions.Tween (this, 0f, m_opendWindowHeight, 0.2f, x => {
			m_button.transform.localPosition = new Vector3 (0f, x, 0f);
		}, Methods.easeInCirc);
		m_tweening.OnComplete (x => {
			m_tweening = null;
			m_tapTweening = false;
			// The collider is resized only after the slide completes, using the opened value set
			// when the call was made.
			ResizeScrollerCollider ();
		});
		opened = true;
		UpdateKnob ();
	}

	private void Close ()
	{
		if (m_tweening != null) {
			m_tweening.Stop ();
		}
		var t = m_button.transform;
		m_tweening = TweenExtensions.Tween (this, t.localPosition.y, 0f, 0.2f, x => 
		{
			t.localPosition = new Vector3 (0f, x, 0f);
		}, Methods.easeInBack);
		m_tweening.OnComplete (x => {
			m_tweening = null;
			m_tapTweening = false;
			ResizeScrollerCollider ();
		});

		// On close, scrolling stops and eases to ScrollSize minus one element height, the same end
		// position SetInitialLogs uses.
		m_scroller.StopScroll ();

		float diff = m_logElementHeight;
		m_scrollTweeningContext = TweenExtensions.Tween (this, m_scroller.ScrollPosition.y, m_scroller.ScrollSize - diff, 0.2f, x => {
			m_scroller.ScrollPosition = new Vector3 (0f, x, 0f);
		}, Methods.easeOutQuad);
		m_scrollTweeningContext.OnComplete (x => {
			m_scrollTweeningContext = null;
		});
		opened = false;
		UpdateKnob ();
	}
	
	private void ResetNotification ()
	{
		// Called on every tap: it empties the queued notification tweens and resets the counter.
		m_notifyTweenings.Clear ();
		m_notificationCount = 0;
	}
	
	#endregion
	
	public override IEnumerable<string> GetTargets ()
	{
		yield return "silent";
		yield return "messages";
		yield return "newMessages";
	}

	public void SetInitialLogs ()
	{
		// A null value leaves the scroller untouched. Otherwise the value must be an enumerable of
		// ViewModel, or the cast fails.
		object value = GetValue ("messages");
		if (value == null) {
			return;
		}
		
		var messages = (value as System.Collections.IEnumerable).Cast<ViewModel> ().ToList ();
		foreach (var message in messages) {
			var element = m_scroller.AddObject (m_elementPrefab, m_logElementHeight, Vector3.zero, true);
			element.GetComponent<BindingContext> ().SetViewModel (message);
			m_logs.Enqueue (element);
		}
		// Trims oldest first; after Clear, 130 messages leave the last 100.
		while (m_logs.Count > MAX_LOG_MESSAGE) {
			var element = m_logs.Dequeue ();
			m_scroller.RemoveObject (element, true);
		}
		m_scroller.Reposition ();
		m_scroller.ScrollPosition = new Vector3 (0f, m_scroller.ScrollSize - m_logElementHeight, 0f);
	}

	public override void Refresh ()
	{
		object value = GetValue ("newMessages");
		if (value == null) {
			return;
		}
		
		var messages = (value as System.Collections.IEnumerable).Cast<ViewModel> ().ToList ();
		var parentContext = gameObject.GetComponentInParents<BindingContext> ();
		// Whether to follow the end is decided before adding, against the old content: being
		// within three quarters of an element from the end counts as near.
		bool isNearLastPos = m_scroller.IsPositionNearLast (m_logElementHeight * 0.75f);
		var scrollPos = m_scroller.ScrollPosition;
		foreach (var message in messages) {
			var element = m_scroller.AddObject (m_elementPrefab, m_logElementHeight, Vector3.zero, true);
			element.GetComponent<BindingContext> ().SetViewModel (message);
			m_logs.Enqueue (element);
		}
		while (m_logs.Count > MAX_LOG_MESSAGE) {
			var element = m_logs.Dequeue ();
			m_scroller.RemoveObject (element, true);
			// Each trimmed element lowers the saved position by one element height, so a view that
			// is not following stays on the same entries.
			scrollPos.y -= m_logElementHeight;
		}
		// This runs before the empty check, so it fires for every non-null update.
		parentContext.Invoke ("OnShowNewMessage");
		
		if (m_scroller.ObjectCount == 0) {
			return;
		}
		
		m_scroller.Reposition ();
		ResizeScrollerCollider ();
		float diff = m_logElementHeight;
		// Near the end, the view eases from the adjusted position to the new end; otherwise it
		// jumps straight to the adjusted position.
		if (isNearLastPos) {
			m_scrollTweeningContext = TweenExtensions.Tween (this, scrollPos.y, m_scroller.ScrollSize - diff, 0.2f, x => {
				m_scroller.ScrollPosition = new Vector3 (0f, x, 0f);
			}, Methods.easeOutQuad);
			m_scrollTweeningContext.OnComplete (x => {
				m_scrollTweeningContext = null;
			});
		} else {
			m_scroller.ScrollPosition = scrollPos;
		}
	}
	
	public void Clear ()
	{
		m_scroller.Clear ();
		m_logs.Clear ();
	}
	
	/// <summary>
	/// The public entry MultiPlayLogWindow.Close uses to fold the panel.
	/// </summary>
	public void CloseWindow ()
	{
		Close ();
	}
}
