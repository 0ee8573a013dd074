/*
 * A time window with optional tutorial instructions. IsValid tests whether a given time falls
 * strictly inside that window.
 */
using System;

namespace President.Models
{
	public class ChanceEvent
	{
		[SerializableField("startAt")]
		private DateTime	m_startAt;
		[SerializableField("endAt")]
		private DateTime	m_endAt;
		[SerializableField("instructions"), Optional]
		private SerializableAsset<President.Tutorial.Instructions>.Ref	m_instructions;


		public ChanceEvent()
		{
		}

		public ChanceEvent( DateTime startAt, DateTime endAt, SerializableAsset<President.Tutorial.Instructions>.Ref insts )
		{
			m_startAt = startAt;
			m_endAt = endAt;
			m_instructions = insts;
		}

		public DateTime startAt
		{
			get{ return m_startAt; }
		}

		public DateTime endAt
		{
			get{ return m_endAt; }
		}

		public President.Tutorial.Instructions	instructions
		{
			// Returns null when no instructions reference was set.
			get{ return ( m_instructions != null ) ? m_instructions.value : null; }
		}

		public bool IsValid( DateTime time )
		{
			// Both bounds are exclusive, so a time equal to startAt or endAt is not valid.
			return time > m_startAt && time < m_endAt;
		}
	}
}
