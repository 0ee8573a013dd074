/*
 * Runs the login roulette. It shows the slot panel with its own BGM and, once the panel is shown,
 * creates a hidden character and speaks the first line. It spins until the view model reports a
 * stop, picks a building skill, speaks the second line and enters InGameState. The chosen skill is
 * then applied to the user's head building and marked as temporary for two seconds. Setup must
 * supply the LoginSlotModel before the state is entered.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using President.Grid;
using President.Models;
using President.TalkChara;
using President.Tutorial;
using President.ViewModels;
using President.Models.Defs;

namespace President.App.MainStates
{
	public class LoginSlotState : PlayingState
	{
		private global::Game.Scripts.UI.PanelLoginSlot m_panel = null;

		private LoginSlotModel m_login = null;

		private LoginSlotViewModel m_viewModel;

		public LoginSlotState()
		{
		}

		protected override void EnterImpl()
		{
			this.m_viewModel = new LoginSlotViewModel(m_login);

			this.m_panel = this.panels.Show<global::Game.Scripts.UI.PanelLoginSlot >("LoginSlotPanel",  this.m_viewModel);
			this.m_panel.PanelShowed += () => StartCoroutine(this.OnOpened());
			this.m_panel.Setup(this.m_login);

			// This Push is matched by the Pop in LeaveImpl.
			SoundManager.I.Push();
			SoundManager.Instance.PlayBGM("cty_bgm_Roulette_loop", 1f);
		}

		protected override void LeaveImpl()
		{
			SoundManager.I.Pop();
		}

		public void Setup(LoginSlotModel login)
		{
			this.m_login = login;
		}

		protected IEnumerator OnOpened()
		{
			bool complete = false;
			Character character = null;
			SingletonBehaviour<TutorialController>.Instance.CreateCharacter(
				MessagePresenter.PENNY,
				100,
				(Character c) =>
				{
					character = c;
					character.gameObject.SetActive(false);
					complete = true;
				}
			);

			var user = Session.current.user;
			var head = user.buildings.GetHead().FirstOrDefault();

			while(complete == false)
			{
				yield return new WaitForSeconds(0.5f);
			}

			m_panel.SetCharacter(character);

			//ここで1個目の台詞
			m_panel.SetText(m_login.msg1.message, m_login.msg1.body, m_login.msg1.face, m_login.msg1.voice);
			// Each line's wait field sets how long the coroutine pauses before the next step.
			yield return new WaitForSeconds(m_login.msg1.wait);

			// スロットStart
			SoundManager.I.PlaySE("192_e_slot_start");
			SoundManager.I.PlaySE("193_e_slot_reel");

			m_panel.Spin();

			yield return new WaitForSeconds(1.0f);
			// 最低1秒回して良きタイミングで止める
			m_viewModel.stopped = false;
			m_viewModel.SetDirty();

			while (m_viewModel.stopped == false)
			{
				yield return new WaitForSeconds(0.10f);
			}

			// スロットStop
			SoundManager.I.PlaySE("194_e_slot_stop");

			// Only buildings whose active skill has an effect for this user and head are
			// candidates; with none, any listed building is.
			var skill =
				UnityUtils.Choose(
					    this.m_login.buildings
					    .Where(s => s.activeSkill.HasEffect(user, head)),
					    null
				) ?? this.m_login.buildings.Choose();

			// The stop shows the chosen building's active skill.
			m_panel.Stop(index: 0, skill: skill.activeSkill);

			yield return new WaitForSeconds(0.5f);

			SoundManager.I.StopSE("193_e_slot_reel", 0f);

			yield return new WaitForSeconds(0.3f);

			SoundManager.I.PlaySE("021_e_pvp_finish");
			
			//ここで2個目の台詞
			m_panel.SetText(m_login.msg2.message, m_login.msg2.body, m_login.msg2.face, m_login.msg2.voice);
			yield return new WaitForSeconds(m_login.msg2.wait);

			m_panel.HideCharacter();

			
			yield return new WaitForSeconds(0.5f);

			Enter<InGameState>();

			// スキルの確定と表示
			if (head != null)
			{
				head.SetTemporaryActiveSkill(skill); // 合計が変動しない場合も表示したいから
				skill.activeSkill.Invoke(user, head);

				yield return new WaitForSeconds(2.0f);
				
				head.ResetTemporaryActiveSkill();
			}
		}
	}
}
