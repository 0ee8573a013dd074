/*
 * BirthModel tracks the player's birthday registration state. Two flags can be written: whether a
 * birthday is set and whether the confirmation was seen. Three flags are read-only and gate
 * purchase, friend messages and template-only text.
 */
using System;

namespace President.Models
{
	public class BirthModel : ModelBase
	{
		public BirthModel(){}

		[SerializableField("isSetBirthday")]
		protected bool m_isSetBirthday = false;

		[SerializableField("isSetConfirmMessage")]
		protected bool m_isSetConfirmMessage = false;

		[SerializableField("canPurchase")]
		protected bool m_canPurchase = false;

		[SerializableField("canMessage")]
		protected bool m_canMessage = false;

		[SerializableField("isOnlyTemplate")]
		protected bool m_isOnlyTemplate = false;

		/// <summary>
		/// Every new model starts with this date as its birthday until birthday is assigned.
		/// </summary>
		static public readonly DateTime defaultBirthday = new DateTime(1990, 1, 1);
		/**
		 * 誕生日を登録してあるかどうか
		 */ 
		public bool isSetBirthday
		{
			get { return m_isSetBirthday; }
			set { m_isSetBirthday = value; }
		}

		/**
		 * 誕生日を登録した後の確認メッセージを確認したかどうか
		 */ 
		public bool isSetConfirmMessage
		{
			get { return m_isSetConfirmMessage; }
			set { m_isSetConfirmMessage = value; }
		}

		/**
		 * 購入対象かどうか
		 */ 
		public bool canPurchase { get { return m_canPurchase; } }

		/**
		 * フレンドへのメッセージ対象かどうか
		 */ 
		public bool canMessage { get { return m_canMessage; } }

		/**
		 * 定型文のみかどうか
		 */ 
		public bool isOnlyTemplate { get { return m_isOnlyTemplate; } }


		/// <summary>
		/// Unlike the flags, the birthday field has no SerializableField attribute, so it changes
		/// only through the property.
		/// </summary>
		protected DateTime m_birthday = defaultBirthday;
		/**
		 * 誕生日
		 */ 
		public DateTime birthday
		{
			get { return m_birthday; }
			set { m_birthday = value; }
		}
	}

}
