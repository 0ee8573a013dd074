using System;

using President.Models;
using President.Models.Apis.SetUp;
using President.ViewModels;

namespace President.App.MainStates.SetUpStates
{
	/// <summary>
	/// Notification settings. Each switch flips its setting on the server first; only an accepted
	/// change is kept in the settings, the saved preferences and the local notifications.
	/// </summary>
	public class PushSettingsState : Base
	{
		PushSettingsViewModel m_viewModel;

		public PushSettingsState()
		{
		}

		SettingModel settings
		{
			get { return manager.settingModel; }
		}

		protected override void EnterImpl()
		{
			m_viewModel = new PushSettingsViewModel(settings);
			m_viewModel.OnRequestBack += Close;
			m_viewModel.OnRequestClose += Close;
			m_viewModel.OnPush += OnPush;
			m_viewModel.OnPushPvp += OnPushPvp;
			m_viewModel.OnInApp += OnInApp;

			m_basePanel = panels.Show<BasicPanel>("PushSettingsPanel", m_viewModel);
		}

		public override void OnBack()
		{
			Close();
		}

		void OnPush()
		{
			var enable = !settings.enablePush;
			Send(new SetPush(enable), () =>
			{
				settings.enablePush = enable;
				manager.playerPrefsModel.PushEnabled = enable;
			});
		}

		void OnPushPvp()
		{
			var enable = !settings.enablePushPvp;
			Send(new SetPushPvp(enable), () =>
			{
				settings.enablePushPvp = enable;
				manager.playerPrefsModel.PushPvPEnabled = enable;
			});
		}

		void OnInApp()
		{
			var enable = !settings.enableInAppNotification;
			Send(new SetInAppNotification(enable), () =>
			{
				settings.enableInAppNotification = enable;
			});
		}

		/// <summary>
		/// On success the change is applied and saved; on an error the message is shown and the
		/// switch stays as it was.
		/// </summary>
		void Send(Networking.Api<Empty> api, Action apply)
		{
			WithPanelLock(m_basePanel, WithNetwork(api.Request((Error error, Empty result) =>
			{
				if (error.hasError)
				{
					gameUI.ShowAlertDialog(error.message, () => { });
					return;
				}
				apply();
				manager.playerPrefsModel.Save();
				Singleton<LocalNotificationManager>.Instance.SetSetting(settings.enablePush, settings.enablePushPvp);
				m_viewModel.SetDirty();
			})));
		}

		void Close()
		{
			Enter<SetUpState>();
		}
	}
}
