/*
 * Keeps a prioritized list of balloon holders for one building and shows only the one with the
 * highest priority. While the locker is locked, every balloon is hidden; unlocking shows the top
 * one again. Adding a holder that is already listed only updates its priority.
 */
namespace President.Grid {
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class BalloonController : BuildingHandler, ILockable {
		private Locker m_lock;
		private List<CTuple<int, PrefabHolder>> m_objects = new List<CTuple<int, PrefabHolder>>();

		public void AddBalloon(PrefabHolder obj, int priority)
		{
			if (this.invalidated)
			{
				return;
			}

			var prefab = m_objects.FirstOrDefault(o => o.second == obj);
			if (prefab != null)
			{
				prefab.first = priority;
			}
			else
			{
				m_objects.Add(new CTuple<int, PrefabHolder>(priority, obj));
			}

			if (!locker.isLocked)
			{
				SetActiveFirst();
			}
		}

		public void RemoveBalloon(PrefabHolder obj)
		{
			if (this.invalidated)
			{
				return;
			}

			var prefabs = m_objects.Where(o => o.second == obj).ToList();
			foreach (var prefab in prefabs)
			{
				prefab.second.SetActive(false);
				m_objects.Remove(prefab);
			}

			if (!locker.isLocked)
			{
				SetActiveFirst();
			}
		}

		void SetActiveFirst()
		{
			foreach (var prefab in m_objects)
			{
				prefab.second.SetActive(false);
			}

			// Sorts in descending priority, so for priorities 1, 5 and 3 the balloon with 5 is
			// shown. List.Sort is unstable, so ties can come out in any order.
			m_objects.Sort((a, b) => b.first - a.first);
			var first = m_objects.FirstOrDefault();
			if (first != null)
			{
				first.second.SetActive(true);
			}
		}

		void OnLockStateChange()
		{
			if (locker.isLocked)
			{
				foreach (var obj in m_objects)
				{
					obj.second.SetActive(false);
				}
			}
			else
			{
				SetActiveFirst();
			}
		}

		public Locker locker
		{
			get
			{
				// The locker is created on first access and calls OnLockStateChange when its state
				// changes.
				return m_lock ?? (m_lock = new Locker(this.OnLockStateChange));
			}
		}

		protected override void OnReleaseImpl()
		{
			m_objects.Clear(x => x.second.SafeSetActive(false));
		}
	}
}
