// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Server
{
	/// <summary>
	/// The player's settings (push, in-game notices, language, the spending stopper, the parental
	/// password, the birthday and the chat notice), kept in the login's setting and user, and the
	/// e-mail account that takes a player to another device: registered with a password and a
	/// secret question, logged into from another device (which then holds the player's token),
	/// its password and question changed. Google sign-in is a service this server does not have.
	/// </summary>
	public class Accounts
	{
		/// <summary>
		/// An e-mail account of a player.
		/// </summary>
		public class Account
		{
			public string email;
			public string password;
			public int questionType;
			public string questionAnswer;
		}

		private readonly UserStore m_users;

		public Accounts(UserStore users)
		{
			m_users = users;
		}

		/// <summary>
		/// The account logins, which a device asks whoever it holds a token of.
		/// </summary>
		public bool RouteWithoutUser(string path, Dictionary<string, object> parameters, GameServer.Answer answer)
		{
			switch (path)
			{
				case "/registers/auth-president":
				{
					var email = GameServer.Param(parameters, "email", string.Empty);
					var user = m_users.all.FirstOrDefault(x => x.account != null && x.account.email == email && x.account.password == GameServer.Param(parameters, "password", null));
					if (user == null)
					{
						answer.Fail(1, "the e-mail address or the password is wrong");
						return true;
					}
					user.deviceId = GameServer.Param(parameters, "deviceId", user.deviceId);
					answer.data = new Dictionary<string, object> { { "uh", user.key } };
					answer.headers[Networking.ApiRequester.HEADER_TOKEN] = user.token;
					answer.headers[Networking.ApiRequester.HEADER_REGION] = user.region;
					answer.headers[Networking.ApiRequester.HEADER_DBNO] = user.dbno;
					return true;
				}

				case "/registers/auth-google":
					answer.Fail(1, "Google sign-in is not available");
					return true;
			}
			return false;
		}

		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			var setting = (Dictionary<string, object>)user.city["setting"];
			var birth = (Dictionary<string, object>)Trees.User(user)["birth"];
			switch (path)
			{
				case "/user-settings/set-push":
					setting["enablePush"] = Flag(parameters, "enable");
					answer.data = new Dictionary<string, object>();
					return true;

				case "/user-settings/set-push-pvp":
					setting["enablePushPvp"] = Flag(parameters, "enable");
					answer.data = new Dictionary<string, object>();
					return true;

				case "/user-settings/set-inapp-notification":
					setting["enableInAppNotification"] = Flag(parameters, "enable");
					answer.data = new Dictionary<string, object>();
					return true;

				case "/user-settings/set-language":
					setting["language"] = GameServer.Param(parameters, "language", setting["language"]);
					answer.data = new Dictionary<string, object> { { "time", Trees.Time(DateTime.UtcNow) } };
					return true;

				case "/user-settings/set-stopper":
				case "/user-settings/reset-stopper":
					setting["enableStopper"] = path == "/user-settings/set-stopper";
					answer.data = Success(true, null);
					return true;

				case "/user-settings/set-password":
				{
					var password = GameServer.Param(parameters, "password", string.Empty);
					if (password.Length == 0 || password != GameServer.Param(parameters, "confirmPassword", null))
					{
						answer.data = Success(false, "the passwords differ");
						return true;
					}
					user.parentalPassword = password;
					setting["enableSecurity"] = true;
					answer.data = Success(true, null);
					return true;
				}

				case "/user-settings/check-password":
				case "/user-settings/reset-password":
				{
					var right = user.parentalPassword != null && user.parentalPassword == GameServer.Param(parameters, "password", null);
					if (right && path == "/user-settings/reset-password")
					{
						user.parentalPassword = null;
						setting["enableSecurity"] = false;
					}
					answer.data = Success(right, right ? null : "ERR_PASSWORD_NOT_SAME");
					return true;
				}

				case "/users/birthday":
				{
					// Of age (20) by the month given: purchases may be asked for; from 13 on, chat.
					var now = DateTime.UtcNow;
					var months = (now.Year - Convert.ToInt32(GameServer.Param(parameters, "year", now.Year))) * 12 + now.Month - Convert.ToInt32(GameServer.Param(parameters, "month", now.Month));
					birth["isSetBirthday"] = true;
					birth["canPurchase"] = months >= 20 * 12;
					birth["canMessage"] = months >= 13 * 12;
					answer.data = birth;
					return true;
				}

				case "/users/confirm-message":
					birth["isSetConfirmMessage"] = true;
					answer.data = birth;
					return true;

				case "/registers/create-president-account":
				{
					var email = GameServer.Param(parameters, "email", string.Empty).Trim();
					var password = GameServer.Param(parameters, "password", string.Empty);
					if (!email.Contains("@") || password.Length == 0 || password != GameServer.Param(parameters, "confirmPassword", null))
					{
						answer.Fail(1, "the e-mail address or the passwords are not right");
						return true;
					}
					if (m_users.all.Any(x => x != user && x.account != null && x.account.email == email))
					{
						answer.Fail(1, "the e-mail address has an account");
						return true;
					}
					user.account = new Account
					{
						email = email,
						password = password,
						questionType = Convert.ToInt32(GameServer.Param(parameters, "secretQuestionType", 0)),
						questionAnswer = GameServer.Param(parameters, "secretQuestionAnswer", string.Empty),
					};
					setting["isAdvancedUser"] = true;
					setting["accountType"] = 1;
					answer.data = null;
					return true;
				}

				case "/registers/change-pass-president":
				{
					var password = GameServer.Param(parameters, "newPassword", string.Empty);
					if (user.account == null || user.account.password != GameServer.Param(parameters, "currentPassword", null)
						|| password.Length == 0 || password != GameServer.Param(parameters, "newPasswordConfirm", null))
					{
						answer.Fail(1, "the password is wrong, or the new ones differ");
						return true;
					}
					user.account.password = password;
					answer.data = null;
					return true;
				}

				case "/registers/change-question":
					if (user.account == null)
					{
						answer.Fail(1, "no e-mail account");
						return true;
					}
					user.account.questionType = Convert.ToInt32(GameServer.Param(parameters, "secretQuestionType", 0));
					user.account.questionAnswer = GameServer.Param(parameters, "secretQuestionAnswer", string.Empty);
					answer.data = null;
					return true;

				case "/registers/create-google-account":
				case "/registers/change-pass-google":
					answer.Fail(1, "Google sign-in is not available");
					return true;
			}
			return false;
		}

		private static bool Flag(Dictionary<string, object> parameters, string name)
		{
			object value;
			return parameters.TryGetValue(name, out value) && value is bool && (bool)value;
		}

		private static Dictionary<string, object> Success(bool success, string reason)
		{
			return new Dictionary<string, object> { { "success", success ? 1 : 0 }, { "reason", reason ?? string.Empty } };
		}
	}
}
