/*
 * Wraps one serial for display and passes the serial together with the text the user entered to
 * OnSelect subscribers.
 */
using System;
using President.Models;
using CommonMessageId = Message.Common_msg;

namespace President.ViewModels
{
	public class SerialViewModel : ViewModel
	{
		public SerialModel model { get; private set; }
		private string m_inputSerial;

		public SerialViewModel(SerialModel serial, ViewModel parent = null)
			: base(parent)
		{
			model = serial;
		}

		public event Action<SerialModel,String> OnSelect;
		private void OnSend(){
			// m_inputSerial is whatever OnInput last received, or null if nothing was entered.
			OnSelect(model, m_inputSerial);
		}
		private void OnInput(object input){
			m_inputSerial = (string)input;	
		}

		public string name
		{
			get
			{
				return model.name;
			}
		}

		public DateTime expirationDate
		{
			get
			{
				return model.endDate;
			}
		}
	}
}
