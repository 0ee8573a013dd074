/*
 * Holds a start time and a completion time under a hash. InTime checks whether a moment falls
 * after the start and no later than the completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Packet = System.Collections.Generic.Dictionary<string, object>;

namespace  President.Models
{
	public class TimerModel : ModelBase
	{
		[SerializableField("startedAt", "開始時間")]															protected DateTime m_startedAt;
		[SerializableField("completedAt", "終了時間")]															protected DateTime m_completedAt;

		public TimerModel(){
		}

		public TimerModel(DateTime start, DateTime finish, string hash)
			: base(hash)
		{
			m_startedAt = start;
			m_completedAt = finish;
		}

		public virtual DateTime startedAt{
			get	{
				return m_startedAt ;
			}
		}

		public virtual DateTime completedAt{
			get	{
				return m_completedAt ;
			}
		}

		public bool InTime(DateTime checkTime)
		{
			// The interval excludes the start and includes the end: a checkTime equal to startedAt
			// gives false, while one equal to completedAt gives true. Because the getters are
			// virtual, a subclass that overrides them changes this check too.
			return checkTime <= completedAt && checkTime > startedAt;
		}
	}
}
