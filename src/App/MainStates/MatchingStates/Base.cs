using System;
using UnityEngine;

using President.Networking;

namespace President.App.MainStates.MatchingStates
{
	/// <summary>
	/// Shared base for the steps of the battle screen. A step's panels are hidden when it leaves;
	/// its requests go through the battle screen, which shows their errors, and a reply that
	/// arrives after the step has been left is dropped.
	/// </summary>
	[DestroyableState]
	public class Base : State<MatchingState>
	{
		Panels m_panels = new Panels();

		public Panels panels
		{
			get { return m_panels; }
		}

		protected MultiPlayManager multi
		{
			get { return MultiPlayManager.Instance; }
		}

		public override void Leave()
		{
			panels.Hide();
			base.Leave();
		}

		/// <summary>
		/// Answers true to pass back on to the battle screen, which then closes; false when the
		/// step handled it.
		/// </summary>
		public virtual bool OnBack()
		{
			return true;
		}

		/// <summary>
		/// Whether the matchmaking messages are for this step.
		/// </summary>
		public virtual bool CanProcessMsg()
		{
			return false;
		}

		/// <summary>
		/// onFail runs, while this step is current, before the error is shown.
		/// </summary>
		public void ProcessApi<T>(Api<T> api, Action<T> callback, Action onFail = null)
		{
			manager.ProcessApi<T>(api, model =>
			{
				if (isActiveState)
				{
					callback(model);
				}
			}, false, () =>
			{
				if (isActiveState && onFail != null)
				{
					onFail();
				}
			});
		}
	}
}
