/*
 * Parses the string parameter as an integer, casts it to the order enum and stores it on the
 * current session, then fires OnSelect.
 */
using System;
using President.Models;

namespace President.ViewModels
{
	public class OrderSelectViewModel : BasicViewModel
	{
		public enum OrderSelectType
		{
			DEFAULT = 1,
			UPDATE = 2,
			NAME = 3,
			LEVEL = 4,
			SR = 5,
		}

		public Action OnSelect = () => {};

		public OrderSelectViewModel ()
		{
			
		}
		
		protected void OnSelectOrder(string param)
		{
			OrderSelectType type = (OrderSelectType)Int32.Parse(param);
			Session.current.orderSelectType = type;
			this.OnSelect ();
		}
	}
}
