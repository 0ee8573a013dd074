/*
 * Exposes the account menu's state to the binding layer: flags and texts are read from the user
 * and setting models on every access, so they follow later changes to those models. Six command
 * events are declared for the menu's actions; none is raised in this class.
 */
using UnityEngine;
using President.Models;

namespace President.ViewModels
{
	using Language = Message.Common_msg;

	public class AccountMenuViewModel : BasicViewModel
	{
		private UserModel m_user;
		private SettingModel m_setting;
		
		public event Command OnChangeName;
		public event Command OnRegister;
		public event Command OnRegisterGoogle;
		public event Command OnChangePassword;
		public event Command OnChangeQuestion;
		public event Command OnAdvancedLogin;
		
		public AccountMenuViewModel (
					UserModel userModel,SettingModel settingModel) {
			m_user = userModel;
			m_setting = settingModel;
		}

		public int userId {
			get {
				return m_user.id;
			}
		}

		public bool isRegistered {
			get {
				// Every account type other than GUEST counts as registered, GOOGLE included.
				return m_setting.accountType != AccountType.GUEST;
			}
		}

		public bool isGoogle {
			get {
				return m_setting.accountType == AccountType.GOOGLE;
			}
		}

		public bool isAndroid {
			get {
				// Returns true whatever the platform.
				return true;
			}
		}

		public string title {
			get {
				// The title and the registered message each choose between two localized strings
				// by account type.
				if (m_setting.accountType == AccountType.GUEST) {
					return GameString.GetString (Language.ACCOUNT_MENU_TITLE);
				}
				return GameString.GetString (Language.ACCOUNT_MENU_TITLE_REGISTERED);
			}
		}

		public string registeredEmail {
			get {
				// A null email reads as an empty string, so bindings never receive null.
				return m_setting.email ?? string.Empty;
			}
		}

		public string registeredMessage {
			get {
				if (m_setting.accountType == AccountType.GOOGLE) {
					return GameString.GetString (Language.ACCOUNT_MENU_REGISTERED_GOOGLE);
				}
				return GameString.GetString (Language.ACCOUNT_MENU_REGISTERED);
			}
		}
	}
}
