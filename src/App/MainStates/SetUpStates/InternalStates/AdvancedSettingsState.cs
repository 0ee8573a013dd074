/*
 * Shows the performance and visual settings panel bound to manager.prefs, with one handler per
 * option. Rate and effect toggles are applied at once, some also marking the game UI dirty. The
 * two visual-quality toggles are saved and then reboot the app once the user dismisses an alert.
 * Leaving hides the panel and calls Apply(true).
 */
using UnityEngine;

using President.Models;
using President.ViewModels;
using Message;

namespace President.App.MainStates.SetUpStates.InternalStates
{
	public class AdvancedSettingsState : Base
	{
		BasicPanel m_panel;
		
		public AdvancedSettingsState()
		{
		}
		
		protected override void EnterImpl()
		{
			AdvancedSettingsViewModel viewModel = new AdvancedSettingsViewModel(
				manager.prefs);
			viewModel.OnRequestBack += OnClose;
			viewModel.OnRequestClose += OnClose;
			viewModel.OnChangeSavePower += OnChangeSavePower;
			viewModel.OnChangeSaveMemory += OnChangeSaveMemory;
			viewModel.OnChangeHideAreaEffect += OnChangeHideAreaEffect;
			viewModel.OnChangeHideShareCamera += OnChangeHideShareCamera;
			viewModel.OnChangeHideActiveSkillEffect += OnChangeHideActiveSkillEffect;
			viewModel.OnChangeVisualControl 		+= OnChangeVisualControl;
			viewModel.OnChangeUIVisualControl		+= OnChangeUIVisualControl;
			viewModel.OnChangeHideLevelUpBalloon	+= OnChangeHideLevelUpBalloon;
			viewModel.OnChangeSkillBalloonEffect += OnChangeSkillBalloonEffect;

			m_panel = panels.Show<BasicPanel>("PerformanceSettingsPanel", viewModel);

			// ハイビジュアルのスイッチはタップだけしか受け付けないようにする
			m_panel.gameObject.transform.Find("Panel/visualControl/enableHighVisual/SwitchSingle/Switch_On").GetComponent<DragButton>().IsForceNoMove = true;
			m_panel.gameObject.transform.Find("Panel/visualControl/enableHighVisual/SwitchSingle/Switch_Off").GetComponent<DragButton>().IsForceNoMove = true;
			m_panel.gameObject.transform.Find("Panel/UIControl/enableHighVisual/SwitchSingle/Switch_On").GetComponent<DragButton>().IsForceNoMove = true;
			m_panel.gameObject.transform.Find("Panel/UIControl/enableHighVisual/SwitchSingle/Switch_Off").GetComponent<DragButton>().IsForceNoMove = true;
		}
		
		/// <summary>
		/// Back leaves to OffState, the same as the close buttons.
		/// </summary>
		protected override void OnBack()
		{
			OnClose();
		}
		
		void OnClose()
		{
			Enter<OffState>();
		}
		
		void OnChangeSavePower(float rate)
		{
			// The rate is stored and applied immediately, not only on leave.
			manager.prefs.SavePowerRate = rate;
			manager.prefs.Apply();
		}
		
		void OnChangeSaveMemory(float rate)
		{
			manager.prefs.SaveMemoryRate = rate;
			manager.prefs.Apply();
		}

		void OnChangeHideAreaEffect()
		{
			manager.prefs.HideAreaEffect = !manager.prefs.HideAreaEffect;
			manager.prefs.Apply();
		}
		void OnChangeHideShareCamera()
		{
			manager.prefs.hideShareCamera = !manager.prefs.hideShareCamera;
			manager.prefs.Apply();
			// SetDirty so the game UI refreshes for the new flag.
			gameUI.viewModel.SetDirty();
		}
		
		void OnChangeHideActiveSkillEffect()
		{
			manager.prefs.hideActiveSkillEffect = !manager.prefs.hideActiveSkillEffect;
			manager.prefs.Apply();
			gameUI.viewModel.SetDirty();
		}

		void OnChangeVisualControl()
		{
			// Saved but not applied; dismissing the alert reboots, so the new setting takes effect
			// at startup.
			manager.prefs.isHighVisual = !manager.prefs.isHighVisual;
			manager.prefs.Save();

			gameUI.ShowAlertDialog(
				GameString.GetString(Common_msg.CHANGE_VISUAL_SETTING),
			    () => {
					SingletonBehaviour<Main>.Instance.Reboot();
				}
			);
		}

		void OnChangeUIVisualControl()
		{
			// This flag is static on PlayerPrefsModel but is still persisted through
			// manager.prefs.Save().
			PlayerPrefsModel.isUIHighVisual = !PlayerPrefsModel.isUIHighVisual;
			manager.prefs.Save();

			gameUI.ShowAlertDialog(
				GameString.GetString(Common_msg.CHANGE_VISUAL_SETTING),
				() => {
					SingletonBehaviour<Main>.Instance.Reboot();
				}
			);
		}

		void OnChangeHideLevelUpBalloon()
		{
			// No Apply here; buildings get a CHANGE_LEVELUP_SETTING event and the UI is marked
			// dirty, and the flag is applied with the rest in LeaveImpl.
			manager.prefs.viewLevelUpBalloon = !manager.prefs.viewLevelUpBalloon;
			manager.currentUser.buildings.Emit(President.Models.Buildings.EventType.CHANGE_LEVELUP_SETTING, null, null);
			gameUI.viewModel.SetDirty();
		}

		void OnChangeSkillBalloonEffect()
		{
			manager.prefs.skillBalloonEffect = !manager.prefs.skillBalloonEffect;
			manager.prefs.Apply();
		}

		protected override void LeaveImpl()
		{
			panels.Hide(m_panel);
			manager.prefs.Apply(true);
		}
	}
}
