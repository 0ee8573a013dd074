/*
 * Queues GUI events, either panels shown after a delay or actions held for a fixed time, and runs
 * them one at a time from Update. Each pick takes the first queued event the filter permits, and
 * only while no panel is showing. Grid input and game UI are locked before an event runs. The
 * event's Finish unlocks them, marks it finished and calls its callback, which frees the slot for
 * the next event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President;
using President.Views;
using President.Grid;

namespace President
{
	public class GUIEventQueue : SingletonBehaviour<GUIEventQueue>, IFilterable
	{
		#region Queue

		private List<Event> m_queue = new List<Event>();
		private Event m_executing;
		static private Logger logger = new Logger("president.gui_event_queue");

		public Filter filter = new Filter();
		Filter IFilterable.filter { get { return filter; } }

		
		/// <summary>
		/// True only when nothing is running and no queued event is permitted now; events blocked
		/// by the filter do not count.
		/// </summary>
		public bool isReadyForShow {
			get
			{
				var eventToBeProcessed = from x in m_queue where this.IsPermission(x.permmison) select x;
				if(!eventToBeProcessed.Any() && this.m_executing == null) {
					return true;
				}
				return false;
			}
		}
		public void Enqueue (Func<Panel> show, Action callback, FilterLevel permissionLevel, float delay)
		{
			m_queue.Add (new PanelEvent (show, callback, permissionLevel, delay));
		}
		
		public void Enqueue (Action show, Action callback, float duration, FilterLevel permissionLevel)
		{
			m_queue.Add (new TimeEvent (show, callback, duration, permissionLevel));
		}
		
		#endregion

		#region Event

		abstract class Event
		{
			public abstract void Execute ();
			public Action callback { get; protected set; }
			public bool finished { get; private set; }
			public FilterLevel permmison { get; protected set;}


			
			protected Event ()
			{
			}

			/// <summary>
			/// The unlocks balance the Lock calls made in Update before Execute; callback is
			/// invoked directly, so it must not be null.
			/// </summary>
			protected void Finish ()
			{
				this.finished = true;
				
				GridInput.Instance.Unlock();
				GameUI.Instance.Unlock();
				callback ();
			}
		}

		class PanelEvent : Event
		{
			public PanelEvent (Func<Panel> show, Action callback, FilterLevel permissionLevel, float delay)
			{
				this.show = show;
				this.callback = callback;
				this.permmison = permissionLevel;
				this.delay = delay;
			}
			
			public Func<Panel> show { get; private set; }
			public float delay { get; private set; }
			
			public override void Execute ()
			{
				// The delay starts at Execute, and Finish runs only when the shown panel hides, so
				// the queue stays blocked until the panel closes.
				UnityUtils.InvokeAfterSeconds (Instance, this.delay, () => {
					Panel panel = show ();
					panel.PanelHided += Finish;
				});
			}
		}

		class TimeEvent : Event
		{
			public TimeEvent (Action show, Action callback, float duration, FilterLevel permissionLevel)
			{
				this.show = show;
				this.callback = callback;
				this.duration = duration;
				this.permmison = permissionLevel;
			}
			
			public Action show { get; private set; }
			public float duration { get; private set; }
			
			public override void Execute ()
			{
				show ();
				UnityUtils.InvokeAfterSeconds (Instance, duration, () => {
					Finish();
				});
			}
		}

		#endregion


		void Update ()
		{
			// finished is set by Finish from a delayed callback, so the slot is freed on a later
			// frame.
			if (m_executing != null && m_executing.finished)
				m_executing = null;

			if (m_queue.Any () && m_executing == null && !PanelManager.Instance.IsShowing)
			{
				// Events the filter denies are skipped, so a later permitted event can run ahead
				// of earlier blocked ones.
				m_executing = m_queue.Where(x => this.IsPermission(x.permmison)).FirstOrDefault ();
				
				if (m_executing != null)
				{

					GridInput.Instance.Lock();
					GameUI.Instance.Lock();
					m_executing.Execute ();
					m_queue.Remove (m_executing);
				}
			}
		}
	}
}
