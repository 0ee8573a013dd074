/*
 * Turns each serial in the model into a child SerialViewModel whose OnSelect forwards to this
 * list's OnSelect subscribers.
 */
using System;
using System.Collections.Generic;
using President.Models;
using CommonMessageId = Message.Common_msg;

namespace President.ViewModels
{
	public class SerialListViewModel : BasicViewModel
	{
		private SerialListModel m_model;

		public SerialListViewModel(SerialListModel serialList)
		{
			m_model = serialList;
		}

		public event Action<SerialModel,String> OnSelect;
		public IEnumerable<ViewModel> elements
		{
			get
			{
				// The children are created anew on every enumeration. Each one gets the
				// subscribers attached to OnSelect at that moment.
				foreach(var s in m_model.serials)
				{
					var vm = new SerialViewModel(s, this);
					vm.OnSelect += OnSelect;
					yield return vm;
				}
			}
		}
	}
}
