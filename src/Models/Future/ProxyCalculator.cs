/*
 * ProxyCalculator presents one calculator of type C per user, for self and each other user, as a
 * single Takable. Its next event is the earliest among its children, and Take runs only that
 * earliest child. ProxyableCalculator is the base for such per-user calculators and receives its
 * user through Setup, which Create calls right after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models.Future
{
	public class ProxyCalculator<C>: Takable
		where C : Takable, IProxyableCalculator, new()
	{
		[DescribeAttribute("各ユーザのCalculator")]
		List<C> m_calculators = new List<C>();

		protected Session m_session;

		private static readonly bool useProxy = true;

		public ProxyCalculator(Session session)
		{
			m_session = session;
			m_calculators.Add(Create(session.self));
			if (!useProxy) return;
			foreach (var user in session.otherUsers)
			{
				m_calculators.Add(Create(user));
			}
		}

		private Calculator m_parent;
		public override Calculator parent
		{
			get
			{
				return m_parent;
			}
			set
			{
				// Every child gets the same parent, so their isOffline reads resolve through it.
				m_calculators.ForEach(x => x.parent = value);
				m_parent = value;
			}
		}

		public override DateTime nextEventAt
		{
			get
			{
				// Asking children for nextEventAt may compute and cache their events.
				m_minCalculator = m_calculators.MinOrDefault(new NextEventTimeComparer());
				return m_minCalculator.nextEventAt;
			}
		}

		private C m_minCalculator;

		public override void Take()
		{
			// Recomputes the minimum rather than trusting m_minCalculator, which may be stale
			// after children were purged.
			var min = m_calculators.MinOrDefault(new NextEventTimeComparer());
			min.Take();
			m_minCalculator = null;
		}

		public override void Purge()
		{
			m_calculators.ForEach(x => x.Purge());
			m_minCalculator = null;
		}

		private C Create(UserModel user)
		{
			var ret = new C();
			ret.Setup(user);
			return ret;
		}

		#region class

		public class NextEventTimeComparer : IComparer<C>
		{
			public int Compare(C min, C next)
			{
				return min.nextEventAt.CompareTo(next.nextEventAt);
			}
		}
		#endregion
	}

	public abstract class ProxyableCalculator<T> : Takable<T>, IProxyableCalculator
		where T : class
	{
		protected UserModel m_user;

		[DescribeAttribute("ユーザ")]
		protected string m_userString;

		protected ProxyableCalculator()
		{

		}

		public virtual void Setup(UserModel user)
		{
			m_user = user;
			m_userString = user.ToString();
		}
	}
}
