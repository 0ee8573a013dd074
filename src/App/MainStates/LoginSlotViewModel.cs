/*
 * Carries the slot's stop flag between the view and LoginSlotState; OnStop sets it and marks the
 * view model dirty.
 */
using UnityEngine;
using President.Models;
using President.ViewModels;

namespace President.App.MainStates
{
	public class LoginSlotViewModel : ViewModel
	{
		public LoginSlotViewModel(LoginSlotModel model)
		{
		}

		private bool m_stopped = true;

		public bool stopped
		{ 
			get{ return this.m_stopped; }
			set{ this.m_stopped = value; }
		}

		public void OnStop()
		{
			this.stopped = true;
			this.SetDirty();
		}
	}
}
