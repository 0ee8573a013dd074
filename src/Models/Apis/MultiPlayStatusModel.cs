using System;

namespace President.Models.Apis
{
	/// <summary>
	/// The state of the player's battle entry: matching, playing (until endAt) and so on, with
	/// the tournament's banner (option) when one is announced.
	/// </summary>
	public class MultiPlayStatusModel
	{
		/// <summary>
		/// The announced tournament: its banner from startAt until endAt.
		/// </summary>
		public class Option
		{
			[SerializableField("startAt")]
			protected DateTime m_startAt;
			[SerializableField("endAt")]
			protected DateTime m_endAt;
			[SerializableField("buttonImage")]
			protected string m_buttonImage;

			public DateTime startAt
			{
				get { return m_startAt; }
			}

			public DateTime endAt
			{
				get { return m_endAt; }
			}

			public SpriteRepresentation buttonImage
			{
				get { return SpriteRepresentation.Common(m_buttonImage); }
			}
		}

		[SerializableField("type")]
		protected TournamentStatusType m_type;
		[Optional]
		[SerializableField("endAt")]
		protected DateTime m_endAt;
		[Optional]
		[SerializableField("option")]
		protected Option m_option;

		public TournamentStatusType type
		{
			get { return m_type; }
		}

		public DateTime endAt
		{
			get { return m_endAt; }
		}

		public Option option
		{
			get { return m_option; }
		}

		/// <summary>
		/// The game clock the battle's times are compared with.
		/// </summary>
		public DateTime GetCurrentTime()
		{
			return TimeProvider.time;
		}
	}
}
