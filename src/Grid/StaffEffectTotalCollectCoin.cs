using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// The total of coins a staff skill collects, shown over the UI above the building that
	/// invoked it. Setup gives what to show; once the object is active the total counts up from
	/// zero in CountTime, stays for HoldTime, and then onComplete is called. Art is blank; the
	/// count is shown in Text when the effect has one.
	/// When a staff skill's effects are played (StaffInvokeEffectState), the total also lists
	/// the buildings that supplied coins to it (effectProvideCoinInfos) and the coins collected
	/// in all (coinSupply); CoinEffectController.PlayCollectEffect plays both.
	/// </summary>
	public class StaffEffectTotalCollectCoin : MonoBehaviour
	{
		/// <summary>
		/// One building that supplied coins to the total. previewEffect is the effect playing
		/// for it (set by CoinEffectController.PlayCollectEffect).
		/// </summary>
		public class ProvideCoinInfo
		{
			public BuildingModel building;
			public long coin;
			public PreviewEffect previewEffect;
		}

		/// <summary>
		/// The effect of coins flying from a supplying building: previewFinish once the coins
		/// have left (the effect object may go then), isFinished once they have arrived.
		/// </summary>
		public class PreviewEffect : MonoBehaviour
		{
			public bool previewFinish;
			public bool isFinished;
		}

		public List<ProvideCoinInfo> effectProvideCoinInfos = new List<ProvideCoinInfo>();

		/// <summary>
		/// The coins collected in all.
		/// </summary>
		public long coinSupply;

		public TextMesh Text;
		public float CountTime = 1f;
		public float HoldTime = 0.5f;

		private Building m_building;
		private CoinReward m_reward;
		private int m_amount;
		private Action m_onComplete;
		private bool m_started;

		public int amount { get { return m_amount; } }

		public CoinReward reward { get { return m_reward; } }

		public void Setup(Building building, Transform parent, CoinReward reward, int amount, Action onComplete)
		{
			m_building = building;
			m_reward = reward;
			m_amount = amount;
			m_onComplete = onComplete;
			transform.parent = parent;
			transform.localScale = Vector3.one;
			if (building != null)
			{
				transform.position = building.balloonRoot.position;
			}
			if (gameObject.activeInHierarchy && !m_started)
			{
				m_started = true;
				StartCoroutine(Play());
			}
		}

		void OnEnable()
		{
			if (m_onComplete != null && !m_started)
			{
				m_started = true;
				StartCoroutine(Play());
			}
		}

		private IEnumerator Play()
		{
			for (float t = 0f; t < CountTime; t += Time.deltaTime)
			{
				SetCount((int)(m_amount * (t / CountTime)));
				yield return null;
			}
			SetCount(m_amount);
			yield return new WaitForSeconds(HoldTime);
			var onComplete = m_onComplete;
			m_onComplete = null;
			if (onComplete != null)
			{
				onComplete();
			}
		}

		private void SetCount(int count)
		{
			if (Text != null)
			{
				Text.SetText(count.FormatNumericSeparatorForGameUI());
			}
		}
	}
}
