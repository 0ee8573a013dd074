/*
 * Tracks population changes that are still being animated, so the displayed count can leave them
 * out until each animation ends. An in-flight change is stored as its negative in m_visualizers,
 * and peopleOffset sums these. When a visualizer completes, its delta moves to
 * m_completedVisualizers. The next Update removes those entries, recomputes the offset, notifies
 * the user model and plays one effect for the total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public class PopulationVisualizationController : SingletonBehaviour<PopulationVisualizationController>
	{
		private Dictionary<PopulationVisualizer, long> m_visualizers = new Dictionary<PopulationVisualizer, long>();
		private Dictionary<PopulationVisualizer, long> m_completedVisualizers = new Dictionary<PopulationVisualizer, long>();

		public Dictionary<PopulationVisualizer, long> Visualizers
		{
			get
			{
				return m_visualizers;
			}
		}

		public Dictionary<PopulationVisualizer, long> CompletedVisualizers
		{
			get
			{
				return m_completedVisualizers;
			}
		}

		public long peopleOffset
		{
			get;
			private set;
		}

		public void RequestVisualize(PopulationVisualizer visualizer, long from, long to)
		{
			if (from == to)
			{
				// A zero change is not animated and leaves the offset untouched.
				return;
			}
			StartCoroutine(Visualize(visualizer, from, to));
		}

		void UpdateValue()
		{
			long autalPeople = 0;

			foreach (var v in m_visualizers.Keys)
			{
				// A destroyed Unity object compares equal to null, so its entry is skipped.
				if (v == null)
				{
					continue;
				}

				var peopleCount = m_visualizers[v];
				autalPeople += peopleCount;
			}
			peopleOffset = autalPeople;
		}

		IEnumerator Visualize(PopulationVisualizer visualizer, long from, long to)
		{
			++visualizer.context;

			long valueToShot = to - from;
			// For example, going from 100 to 150 stores -50, so peopleOffset becomes -50 until the
			// animation ends. A second request for the same visualizer overwrites its entry.
			m_visualizers[visualizer] = -valueToShot; // Update immediately before visualization.
			UpdateValue();
			Session.current.self.Emit(UserModel.EventType.ALL);

			visualizer.Shot(valueToShot);
			while (!visualizer.isComplete)
			{
				yield return new WaitForEndOfFrame();
			}
			
			// Done Visualization
			if (m_completedVisualizers.ContainsKey(visualizer))
			{
				// Overwritten, not added, so one visualizer finishing twice before Update counts
				// only its latest delta.
				m_completedVisualizers[visualizer] = valueToShot;
			}
			else
			{
				m_completedVisualizers.Add(visualizer, valueToShot);
			}
		}

		void Update()
		{
			if (m_completedVisualizers.Count > 0)
			{
				long totalIncrement = 0;
				foreach (var v in m_completedVisualizers)
				{
					totalIncrement += v.Value;
					// Update
					m_visualizers[v.Key] = 0;
					m_visualizers.Remove(v.Key);
				}

				// Update current value
				UpdateValue();
				
				Session.current.self.Emit(UserModel.EventType.ALL);

				// The effect plays once per frame for the summed increment of every visualizer
				// that finished.
				if (totalIncrement != 0)
				{
					GameUI.Instance.PlayPopulationEffect(totalIncrement);
				}
				m_completedVisualizers.Clear();
			}
		}

		public bool IsIdle()
		{
			foreach (var kv in m_visualizers)
			{
				// Idle only when every tracked visualizer is complete and no completed result is
				// still waiting for Update.
				if (!kv.Key.isComplete)
				{
					return false;
				}
			}
			if (m_completedVisualizers.Count > 0)
			{
				return false;
			}
			return true;
		}
	}
}
