/*
 * A scroll list entry for a mission. Setting Data binds the view model, places reward prefabs on
 * markers and fills condition tabs in order. Clicking toggles the conditions between a folded and
 * an opened layout using an iTween value animation. The entry's height is the vertical distance
 * between two guide transforms, and Update uses it to keep the tab base centred.
 */
using UnityEngine;
using President;

public class MissionTab : Scroller.ScrollObject
{
	[SerializeField]
	private MissionRewardTab	m_rewardPrefab;
	[SerializeField]
	private GameObject			m_tabBase;
	[SerializeField]
	private MissionConditionTab[] m_conditions;
	[SerializeField]
	private Transform[]			m_rewardMarkers;
	[SerializeField]
	private Transform			m_upperGuide;
	[SerializeField]
	private Transform			m_bottomGuide;

	private bool				m_conditionOpen = false;
	private float				m_lastVal = 0f;

	public President.ViewModels.MissionViewModel Data
	{
		get { return GetComponent<President.Binders.BindingContext>().viewModel as President.ViewModels.MissionViewModel; }
		set {
			GetComponent<President.Binders.BindingContext>().SetViewModel(value);
			Setup(value);
		}
	}
	
	public override void ScrollStart()
	{
		
	}
	
	public override void ScrollFinish()
	{
		
	}
	
	public override void Scrolling(){}

	public override float GetSize()
	{
		Vector3 v = m_upperGuide.position;
		Vector3 v2 = m_bottomGuide.position;
		return v.y - v2.y;
	}

	private void Setup(President.ViewModels.MissionViewModel data)
	{
		// Rewards beyond the number of markers are not shown; for example, 5 rewards and 3 markers
		// instantiate 3 tabs.
		int val = System.Math.Min(data.rewards.Count, m_rewardMarkers.Length);
		for(int i = 0; i < val; i++)
		{
			MissionRewardTab prefab = UnityUtils.Instantiate(m_rewardPrefab);
			prefab.transform.parent = m_rewardMarkers[i];
			prefab.transform.localPosition = Vector3.zero;
			prefab.Data = data.rewards[i];
		}

		int cCount = data.conditions.Count;
		MissionConditionTab cLast = null;
		for(int i = 0; i < cCount; i++)
		{
			var cData = data.conditions[i];
			// Condition i is shown in m_conditions[i], so the array needs at least as many slots
			// as there are conditions.
			var tab = m_conditions[i];
			tab.SetData(cData);
			cLast = tab;
		}

		// The bottom guide is moved under the last filled condition tab, keeping its local offset.
		// It then moves with that tab as conditions open, and GetSize grows with it.
		if(cLast)
		{
			var markPos = m_bottomGuide.localPosition;
			m_bottomGuide.parent = cLast.transform;
			m_bottomGuide.localPosition = markPos;
		}

		m_conditionOpen = false;
	}
	
	private void OnClickItem(Button b)
	{
		// isAccepted is read before OnSelect runs, so Open receives the state from before the
		// selection.
		bool accepted = Data.isAccepted;

		Data.OnSelect.SafeInvoke ();

		GetComponent<President.Binders.BindingContext>().OnChange();

		if(m_conditionOpen)
		{
			Close ();
		}
		else
		{
			Open(accepted);
		}
	}

	public void Close()
	{
		m_conditionOpen = false;
		// Stopping running tweens first keeps an earlier open or close from overriding this one.
		iTween.Stop(gameObject);

		// Close time scales with how open the tab is: fully open (1) takes 0.3 s and halfway takes
		// 0.15 s.
		float timeBase = m_lastVal * 0.3f;
		iTween.ValueTo(gameObject, iTween.Hash ("from" , m_lastVal,
		                                        "to" , 0,
		                                        "time" , timeBase,
		                                        "onUpdate","UpdateConditionPosition"));
	}

	public void Open(bool accepted)
	{
		m_conditionOpen = true;
		iTween.Stop(gameObject);
        // Open scales with the remaining distance instead, so opening from 0.4 takes 0.18 s.
        float timeBase = (1.0f - m_lastVal) * 0.3f;
            iTween.ValueTo(gameObject, iTween.Hash("from", m_lastVal,
                "to", 1,
                "time", timeBase,
                "onUpdate", "UpdateConditionPosition"));
	}

	public void OpenImmediate()
	{
		m_conditionOpen = true;
		UnityEngine.Debug.Log ("OpenImmediate");
		UpdateConditionPosition(1f);
	}

	private void UpdateConditionPosition(float val)
	{
		// m_lastVal records progress so that an interrupted animation can resume from where it
		// stopped.
		m_lastVal = val;
		for(int i = 0 ;i < m_conditions.Length;i++)
		{
			// Condition i sits at -(i+1)*8 when folded and at -(i+1)*50 when open. The second tab
			// at val 0.5 is at -58.
			m_conditions[i].transform.LocalY(Mathf.Lerp((i+1) * -8,(i+1) * -50,val));
		}
	}

	void Update()
	{
		// The base is re-centred every frame because GetSize changes while the conditions move.
		m_tabBase.transform.SetLocalY(GetSize() / 2f);
	}
}
