/*
 * Sets out the scheduling contract: report nextEventAt, act with Take, discard the cached plan
 * with Purge. Takable<T> caches the event returned by GetNextEvent in m_event, so subclasses are
 * only asked again after a Take or a Purge. Never, set at DateTime.MaxValue, stands for "nothing
 * scheduled".
 */
using System;

namespace President.Models.Future
{
	public abstract class Takable
	{
		public abstract DateTime nextEventAt { get; }

		public abstract void Take();

		public abstract void Purge();

		protected Takable()
		{

		}

		protected bool isOffline
		{
			get
			{
				// Requires parent to be set first.
				return parent.isOffline;
			}
		}

		public virtual Calculator parent { get; set; }
	}

	public class TakableEvent
	{
		[DescribeAttribute("日時")]
		public DateTime at;

		public TakableEvent()
		{

		}
	}

	public class TakableEvent<T> : TakableEvent
		where T : class
	{
		[DescribeAttribute("引数")]
		public T context;

		public TakableEvent(DateTime t, T context)
		{
			// MinValue is rejected, while Never uses MaxValue.
			if (t == DateTime.MinValue)
				throw new InvalidOperationException("invalid time");
			at = t;
			this.context = context;
		}
	}

	public abstract class Takable<T> : Takable where T : class
	{
		protected static Logger logger = new Logger("calculator");
		public static readonly Event Never = new Event(DateTime.MaxValue);
		public Event nextEvent
		{
			get
			{
				return m_event;
			}
		}

		public Event ProxyGetNextEvent()
		{
			return GetNextEvent();
		}

		public void ProxyTake(T context)
		{
			Take(context);
		}

		[DescribeAttribute("次に起こるイベント")]
		protected Event m_event;

		public override DateTime nextEventAt
		{
			get
			{
				if (m_event == null)
				{
					m_event = GetNextEvent();
				}
				return m_event.at;
			}
		}
		public override void Take()
		{
			// Take works even if nextEventAt was never read. After acting it purges, so the next
			// query asks GetNextEvent again.
			if (m_event == null)
			{
				m_event = GetNextEvent();
			}
			Take(m_event.context);
			Purge();
		}

		public override void Purge()
		{
			m_event = null;
		}

		public class Event : TakableEvent<T>
		{
			public Event(DateTime at) : base(at, null) { }
			public Event(DateTime at, T context) : base(at, context) { }
		}

		protected abstract Event GetNextEvent();

		protected abstract void Take(T context);
	}
}
