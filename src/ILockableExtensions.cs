/*
 * Lock helpers for ILockable that forward to the object's locker, plus Try variants and query
 * filters that pass over types marked with DontLockAttribute. The filters are lazy Where calls, so
 * lock state is read when the result is enumerated, not when the filter is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace President
{
	internal static class ILockableExtensions
	{
		//============================================
		// ロックAPI
		//============================================

		public static Locker Lock(this ILockable lockable)
		{
			return lockable.locker.Lock();
		}

		public static void Unlock(this ILockable lockable)
		{
			lockable.locker.Unlock();
		}

		/// <summary>
		/// Does nothing for DontLock types, and unlike the Try filter helpers it returns no result.
		/// </summary>
		public static void TryLock(this ILockable lockable)
		{
			if (lockable.GetType().GetAttribute<DontLockAttribute>() == null)
			{
				Lock(lockable);
			}
		}

		public static void TryUnlock(this ILockable lockable)
		{
			if (lockable.GetType().GetAttribute<DontLockAttribute>() == null)
			{
				Unlock(lockable);
			}
		}

		public static bool IsLocked(this ILockable lockable)
		{
			return lockable.locker.isLocked;
		}

		public static IEnumerable<T> Lockable<T>(this IEnumerable<T> lockables) where T : ILockable
		{
			return lockables.Where(x => x.GetType().GetAttribute<DontLockAttribute>() == null);
		}

		public static IEnumerable<T> Locked<T>(this IEnumerable<T> lockables) where T : ILockable
		{
			return lockables.Where(x => x.IsLocked());
		}

		public static IEnumerable<T> Unlocked<T>(this IEnumerable<T> lockables) where T : ILockable
		{
			return lockables.Where(x => !x.IsLocked());
		}
	}
	
	/// <summary>
	/// Marker attribute; only its presence on a class is checked.
	/// </summary>
	public class DontLockAttribute : Attribute { }
}
