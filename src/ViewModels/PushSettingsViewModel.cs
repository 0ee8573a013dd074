using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// The notification settings: push for the city, push for matches, and in-app notices. Each
	/// switch is raised for the screen to handle; the values are read from the settings.
	/// </summary>
	public class PushSettingsViewModel : BasicViewModel
	{
		public Command OnPush = () => { };
		public Command OnPushPvp = () => { };
		public Command OnInApp = () => { };

		private SettingModel m_settings;

		public PushSettingsViewModel(SettingModel settings)
		{
			m_settings = settings;
		}

		public bool isPushEnabled
		{
			get { return m_settings.enablePush; }
		}

		public bool isPushPvpEnabled
		{
			get { return m_settings.enablePushPvp; }
		}

		public bool isInAppEnabled
		{
			get { return m_settings.enableInAppNotification; }
		}
	}
}
