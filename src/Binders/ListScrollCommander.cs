/*
 * Runs the Commander's Invoke each time the Scroller on this object raises OnScrollEnd; Set
 * replaces the command.
 */
using UnityEngine;
using President.ViewModels;

namespace President.Binders
{
	public class ListScrollCommander : Commander
	{
		private void Awake()
		{
			Scroller scroller = this.GetComponent<Scroller>();
			scroller.OnScrollEnd += Invoke;
		}

		public void Set(string command)
		{
			m_command = command;
		}
	}
}
