/*
 * Login model for a real-time rival city attack: deserialized fields give the attack id, the user
 * who owns the attacked city, and the prepare and attack durations. The logged-in user is not
 * deserialized and is set separately through SetLoginUser. The durations start at 20 and 30
 * seconds unless the payload overwrites them.
 */
using System;
using President.Models;

namespace President.Models
{
	public class RivalCityLoginModel : LoginModel
	{
		/// <summary>
		/// Has no SerializableField tag; it stays null until SetLoginUser runs.
		/// </summary>
		protected UserModel m_user = null;

		[TemporaryOptional]
		[SerializableField ("userAttackId", "攻撃ID")]
		protected int m_userAttackId = 0;

		[SerializableField ("self", "街を所有しているユーザ")]
		protected UserModel m_self = null;

		[TemporaryOptional]
		[SerializableField ("prepareTimeDuration", "攻撃準備時間")]
		protected TimeSpan m_prepareDuration = TimeSpan.FromSeconds (20);

		[TemporaryOptional]
		[SerializableField ("attackTimeDuration", "攻撃時間")]
		protected TimeSpan m_attackTimeDuration = TimeSpan.FromSeconds (30);

		/**
		 * ログイン中のユーザ
		 */
		public override UserModel user {
			get {
				return m_user;
			}
		}

		/**
		 * このリアルタイム対戦の攻撃ID
		 */
		public int userAttackId {
			get {
				return m_userAttackId;
			}
		}

		/**
		 * このリアルタイム対戦でアタックされる街を所有しているユーザ
		 */
		public override UserModel self {
			get {
				return m_self;
			}
		}

		/**
		 * キャラクターが表示されいない、攻撃準備時間。
		 */
		public TimeSpan prepareDuration {
			get {
				return m_prepareDuration;
			}
		}

		/**
		 * キャラクターが表示されている、攻撃時間。
		 */
		public TimeSpan attackTimeDuration {
			get {
				return m_attackTimeDuration;
			}
		}

		/**
		 * ログイン中のユーザを設定する
		 * @param user
		 */
		public void SetLoginUser (UserModel user)
		{
			// Stores the value Duplicate returns for the argument rather than the argument itself.
			m_user = Duplicate (user);
		}

		public override int compatibleVersion {
			get {
				// m_self starts null, so reading this before self is filled throws a
				// NullReferenceException.
				return self.compatibleVersion;
			}
		}
	}
}
