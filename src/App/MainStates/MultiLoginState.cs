using System.Collections;
using UnityEngine;

using President.Models.Apis.MultiPlay;

namespace President.App.MainStates
{
	/// <summary>
	/// Login step of a battle: behind the plane transition it logs into the battle area that the
	/// matching gave, then sets the battle city up.
	/// </summary>
	public class MultiLoginState : LoginState
	{
		int m_multiAreaId;
		Panel m_panel;

		public MultiLoginState()
		{
		}

		/// <summary>
		/// Call before entering. room is the battle area; the panel (the matching screen) is
		/// closed once the transition has covered it.
		/// </summary>
		public void Setup(int room, Panel panel)
		{
			m_multiAreaId = room;
			m_panel = panel;
		}

		protected override void EnterImpl()
		{
			StartCoroutine(Process());
		}

		IEnumerator Process()
		{
			SoundManager.I.PlaySE("121_e_move_airplain");
			Fade.Instance.OutOnPlane(true, GenerateLoadingContext());
			if (m_panel != null)
			{
				m_panel.Hide();
				m_panel = null;
			}
			// The battle's channel, which carries its actions (PrepareMulti binds it to the area).
			Networking.MultiPlayManager.Instance.multiAreaId = m_multiAreaId;
			Networking.MultiPlayManager.Instance.Use(Networking.MultiPlayManager.Usage.MULTI, e => { });
			// A fresh start of the battle: the client has none of its actions yet.
			var api = new Start(m_multiAreaId, 0);
			yield return api.Request(OnLogin);
		}

		protected override void Forward()
		{
			manager.State<Main>().Enter<StartingState>(s =>
			{
				s.Setup(StartingState.LoginType.Multi, false, true);
			});
		}

		/// <summary>
		/// On a failed login the player stays in the own city.
		/// </summary>
		protected override void OnCompleteError(bool flag, Error error)
		{
			Fade.Instance.In();
			this.Enter<InGameState>();
		}
	}
}
