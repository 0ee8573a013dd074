/*
 * Runs the Commander's Invoke each time the Scroller on this object raises OnStartScroll; Set
 * replaces the command.
 */
using UnityEngine;
using President.ViewModels;

namespace President.Binders
{
	public class ListScrollStartCommander : Commander
	{
		private void Awake()
		{
			Scroller scroller = this.GetComponent<Scroller>();
			scroller.OnStartScroll += Invoke;
		}

		public void Set(string command)
		{
			m_command = command;
		}
	}
}
