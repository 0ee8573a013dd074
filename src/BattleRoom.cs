using System;
using System.Collections;
using UnityEngine;

namespace President
{
	/// <summary>
	/// A room view of PanelBattle for one match format. SearchEnemyTeam shows that the friend team
	/// is complete and the enemy team is being searched for; StartBattle plays the start of the
	/// battle and then calls back.
	/// </summary>
	public abstract class BattleRoom : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_searchingEnemy;

		[SerializeField]
		private Animation m_startBattleAnimation;

		public void SearchEnemyTeam()
		{
			m_searchingEnemy.SetActive(true);
		}

		public void StartBattle(Action onStarted)
		{
			StartCoroutine(PlayStartBattle(onStarted));
		}

		private IEnumerator PlayStartBattle(Action onStarted)
		{
			m_searchingEnemy.SetActive(false);
			m_startBattleAnimation.Play();
			yield return new WaitForSeconds(m_startBattleAnimation.clip.length);
			onStarted();
		}
	}

	/// <summary>The 1on1 room (PanelBattle.roomPanelFor1on1).</summary>
	public class BattleRoomFor1on1 : BattleRoom
	{
	}

	/// <summary>The 2on2 room (PanelBattle.roomPanelFor2on2).</summary>
	public class BattleRoomFor2on2 : BattleRoom
	{
	}

	/// <summary>The 3on3 room (PanelBattle.roomPanelFor3on3).</summary>
	public class BattleRoomFor3on3 : BattleRoom
	{
	}
}
