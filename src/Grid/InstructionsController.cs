/*
 * Queues INSTRUCTIONS events in arrival order. Each frame, if no panel is showing and the tutorial
 * is idle, it hands at most one to TutorialController.ExecuteInstruction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using President.Models;
using President.Tutorial;
using President.Views;

namespace President.Grid
{
	public class InstructionsController : UserEventHandler
	{
		Queue<Instructions> m_queue = new Queue<Instructions>();

		public override void HandleEvent(UserModel.Event evt)
		{
			if(evt.type == UserModel.EventType.INSTRUCTIONS)
			{
				m_queue.Enqueue((Instructions)evt.param);
			}
		}

		void Update()
		{
			if(!SingletonBehaviour<PanelManager>.Instance.IsShowing && SingletonBehaviour<TutorialController>.Instance.processing == false)
			{
				if(m_queue.Any())
					SingletonBehaviour<TutorialController>.Instance.ExecuteInstruction(m_queue.Dequeue());
			}
		}
	}
}
