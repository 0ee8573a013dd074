using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// アカウント登録用情報基底
	/// </summary>
	public class RegistrationInfo
	{
		public RegistrationInfo()
		{
			// Defaults to 1, so secretQuestion resolves before the user picks a question.
			secretQuestionType = 1;
		}

		/// <summary>
		/// メールアドレスのChar最大値
		/// </summary>
		private static readonly int MAX_LENGTH_EMAIL = 255;

		/// <summary>
		/// メールアドレスのChar最小値
		/// </summary>
		private static readonly int MIN_LENGTH_EMAIL = 6;

		/// <summary>
		/// パスワードのChar最大値
		/// </summary>
		private static readonly int MAX_LENGTH_PASSWORD = 255;

		/// <summary>
		/// パスワードのChar最小値
		/// </summary>
		private static readonly int MIN_LENGTH_PASSWORD = 6;

		/// <summary>
		/// 秘密の答えのChar値
		/// </summary>
		private static readonly int MAX_LENGTH_SECRET = 45;

		/// <summary>
		/// 登録用キー
		/// </summary>
		public string mail { get; set; }

		/// <summary>
		/// パスワード
		/// </summary>
		public string password { get; set; }

		/// <summary>
		/// パスワード(確認用)
		/// </summary>
		public string passwordConfirm { get; set; }

		/// <summary>
		/// 秘密の質問タイプ
		/// </summary>
		public int secretQuestionType	{ get; set; }
		/// <summary>
		/// 秘密の答え
		/// </summary>
		public string secretAnswer { get; set; }

		/// <summary>
		/// 秘密の質問
		/// </summary>
		public string secretQuestion
		{
			get
			{
				// The key is built from the type number: type 3 looks up "SECRET_QUESTION_3".
				return GameString.GetString("SECRET_QUESTION_" + secretQuestionType);
			}
		}

		/// <summary>
		/// 有効かを返す
		/// </summary>
		/// <returns>有効かどうか</returns>
		public bool IsValid()
		{
			// The base GetErrorDetail returns null, so a plain RegistrationInfo always counts as
			// valid.
			return GetErrorDetail() == null;
		}

		/// <summary>
		/// 詳細エラー文取得
		/// </summary>
		public virtual string GetErrorDetail()
		{
			return null;
		}

		/// <summary>
		/// メールアドレス登録前チェック
		/// </summary>
		protected string EmailError()
		{
			// 空白
			if (string.IsNullOrEmpty(mail))
			{
				return GameString.GetString(Message.Common_msg.REGISTER_ERROR_EMPTY_EMAIL);
			}
			
			// 多すぎ
			if (mail.Length > MAX_LENGTH_EMAIL)
			{
				return GameString.GetString(Message.Common_msg.REGISTER_ERROR_TOO_LONG_EMAIL);
			}

			// 少なさすぎ
			if (mail.Length < MIN_LENGTH_EMAIL)
			{
				return GameString.GetString(Message.Common_msg.REGISTER_ERROR_TOO_SHORT_EMAIL);
			}

			return null;
		}

		/// <summary>
		/// パスワード登録前チェック
		/// </summary>
		protected string PasswordError()
		{
			return PasswordError(password);
		}
		
		/// <summary>
		/// パスワード登録前チェック
		/// </summary>
		protected string PasswordError(string p)
		{
			// 空白
			if (string.IsNullOrEmpty(p))
			{
				return GameString.GetString(Message.Common_msg.REGISTER_ERROR_EMPTY_PASSWORD);
			}
			
			// 多すぎ
			if (p.Length > MAX_LENGTH_PASSWORD)
			{
				return GameString.GetString(Message.Common_msg.REGISTER_ERROR_TOO_LONG_PASSWORD);
			}

			// 少なさすぎ
			if (p.Length < MIN_LENGTH_PASSWORD)
			{
				return GameString.GetString(Message.Common_msg.REGISTER_ERROR_TOO_SHORT_PASSWORD);
			}

			return null;
		}

		/// <summary>
		/// パスワード再入力チェック
		/// </summary>
		protected string PasswordCheckError()
		{
			// Ordinal comparison in which two nulls match. Callers run PasswordError first, so
			// empty input is caught there.
			if (password != passwordConfirm)
			{
				return GameString.GetString(Message.Common_msg.REGISTER_ERROR_PASSWORD_NOT_MATCH);
			}
			return null;
		}

		/// <summary>
		/// 秘密の質問の答え登録前チェック
		/// </summary>
		protected string SecretError()
		{
			// 空白
			if (string.IsNullOrEmpty(secretAnswer))
			{
				return GameString.GetString(Message.Common_msg.REGISTER_ERROR_EMPTY_SECRET_ANSWER);
			}

			// 多すぎ
			if (secretAnswer.Length > MAX_LENGTH_SECRET)
			{
				return GameString.GetString(Message.Common_msg.REGISTER_ERROR_TOO_LONG_SECRET);
			}

			return null;
		}
	}
}
